/*
 * Keeps a list of small quad sparks, each a part that flies along its own forward direction until
 * its life runs out. Update emits emitionRate parts at the object's position, draws every live
 * part with Graphics.DrawMesh using the shared mesh and material, then removes dead parts. Other
 * code can call Emit with a point and count, as sparkEffect does on ground hits.
 */
using UnityEngine;
using System.Collections.Generic;

/*
<summary>
this class is designed to emit sparks from a point (point of collision between ground and a tyre punctired by road nail)
</summary>
*/

[ExecuteInEditMode]
public class sparkMesh : MonoBehaviour {

    public Mesh mesh;
    public Material mat;

    public int emitionRate;

    public float size = .5f;
    public float speed=1f;
    public float life = 1f;

    public Vector3 angleOffset = Vector3.zero;
    public Vector3 angleMinRange = Vector3.zero;
    public Vector3 angleMaxRange = Vector3.one*360;

    List<part> parts = new List<part>();

    /// <summary>
    /// Builds a flat quad 2*size.x by 2*size.y, lifted .01 above local zero, sized from the
    /// sparkEffect on the same GameObject, which must be present.
    /// </summary>
    void Reset()
    {
		Vector2 size = GetComponent<sparkEffect>().size;
        // Set up vertices and triangles:
        mesh = new Mesh();
        mesh.name = "Scripted_Plane_New_Mesh";
        mesh.vertices = new [] {
            new Vector3(-size.x, .01f, -size.y), // Bottom-left corner
            new Vector3(size.x, .01f, -size.y), // Bottom-right corner
            new Vector3(size.x, .01f, size.y), // Top-right corner
            new Vector3(-size.x, .01f, size.y) // Top-left corner
        };
        mesh.uv = new [] {
            new Vector2(0, 0),
            new Vector2(0, 1),
            new Vector2(1, 1),
            new Vector2(1, 0)
        };
        // Two triangles, 0-1-2 and 0-2-3, cover the quad.
        mesh.triangles = new [] {
            0,
            1,
            2,
            0,
            2,
            3
        };

        // Set up normals:
        mesh.RecalculateNormals();
    }

    void Start()
    {
        Reset();
    }


    public void Emit(int amount = 1)
    {
        Emit(transform.position, amount);
    }

    public void Emit(Vector3 pos, int amount)
    {
        // Runs amount times; zero or negative emits nothing.
        while (amount-- > 0)
        {
			// The cap is checked before adding, so the list can reach 101 parts; the other
			// overload stops at 100.
			if (parts.Count>100)
				return;
			
			// Integer Random.Range excludes its max, giving 1 to 9: with size .5 the scale runs
			// from .5/9 to .5, life from 1 to 9 times life and speed from 5 to 9 times speed.
			part newPart = new part(pos, Quaternion.Euler(angleOffset)*Quaternion.Euler(Random.Range(angleMinRange.x, angleMaxRange.x),Random.Range(angleMinRange.y, angleMaxRange.y),Random.Range(angleMinRange.z, angleMaxRange.z)), Vector3.one / Random.Range(1,10)*size, Random.Range(1, 10) * life, Random.Range(5,10)*speed, this);
            parts.Add(newPart);
        }
    }

    public void Emit(Vector3 pos, Quaternion rot, Vector3 size, float life, float speed)
    {
		if (parts.Count<100)
		{		
			part newPart = new part(pos, rot, size, life, speed, this);
	        parts.Add(newPart);
		}
    }

    void Draw()
    {
        foreach (part part in parts)
        {
            part.draw();
        }
    }

    void CleanUp()
    {
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].isDied())
            {
                parts.RemoveAt(i);
                // Step back so the part shifted into slot i is also checked.
                i--;
            }
        }
    }
    
    void Update()
    {
        Emit(emitionRate);

        Draw();

        CleanUp();
    }

    public class part
    {

        private Vector3 pos;
        private Quaternion rot;
        private Vector3 size;
        private float life;
        private float speed;
        private sparkMesh aowner;

        private float sTime;

        public part(Vector3 Pos, Quaternion Rot, Vector3 Size, float Life, float Speed, sparkMesh Aowner)
        {
            pos = Pos;
            rot = Rot;
            size = Size;
            life = Life;
            speed = Speed;
            aowner = Aowner;

            sTime = Time.realtimeSinceStartup;
        }

        public void draw(int layer = 0)
        {
            update();
            if (life < 0)
                return;

            Matrix4x4 m = Matrix4x4.TRS(pos, rot, size);
            Graphics.DrawMesh(aowner.mesh, m, aowner.mat, layer);
        }

        void update()
        {
            // Real elapsed seconds scaled by speed drain both life and distance, so a part travels
            // about its life in units: life 3 at speed 6 lasts half a second and moves 3 units.
            float time = (Time.realtimeSinceStartup - sTime) * speed;
            sTime = Time.realtimeSinceStartup;
            life -= time;

            if (life < 0)
                return;

            Vector3 dir = rot * Vector3.forward;

            pos += dir * time;
        }

        public bool isDied()
        {
            return life < 0;
        }
    }
}
