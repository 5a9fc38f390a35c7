/*
 * Places decal projectors from the Edelweiss decal system onto a car body wherever the mouse ray
 * hits it, and rebuilds the decal mesh after each change. Start instantiates the decals prefab and
 * builds the DecalsMesh and cutter. If no car mesh is assigned, it clones the named body mesh
 * slightly enlarged, hides the clone, welds its vertices and gives it a collider. Update first
 * handles clear and pack flags set from the inspector. While Fire1 is held, or after decalsAngle
 * changes, it replaces the newest projector with one at the current hit; a fresh press keeps the
 * previous one. m_DecalProjectors lists projectors in the order they were added to m_DecalsMesh,
 * capped at 50.
 */
using System.Collections.Generic;

using Edelweiss.DecalSystem;

using UnityEngine;

public class DecalsToMesh : MonoBehaviour
{
public GameObject
        decalsPrefab;

    public float
        decalProjectorOffset    = 0.50f,
        cullingAngle            = 90.0f,
        meshOffset              = 0.001f;

    public Vector3
        decalScale              = new Vector3 (0.20f, 2.00f, 0.20f),
        decalsAngle             = Vector3.zero;

    public bool
        packToObject,
        clearAllDecals;

    public Transform
        laserLine;

    Vector3
        mousePosition = Vector3.zero, lastDecalsAngle=Vector3.zero;

    //

    DS_Decals
        m_Decals;

    DS_DecalsMeshRenderer
        m_DecalsRenderer;

    DecalsMesh
        m_DecalsMesh;

    DecalsMeshCutter
        m_DecalsMeshCutter;

    List<DecalProjector>
        m_DecalProjectors   = new List<DecalProjector> ();

    int
        m_UVRectangleIndex  = 0;

    public MeshCollider carCollider;
    public MeshFilter carMesh;

    void NextUVRectangleIndex ()
    {
        // Cycles through the prefab's UV rectangles and wraps to 0; with 3 rectangles, index 2
        // becomes 0.
        m_UVRectangleIndex++;

        if (m_UVRectangleIndex >= m_Decals.uvRectangles.Length)
            m_UVRectangleIndex  = 0;
    }

    /// <summary>
    /// Merges vertices that lie within threshold of each other and whose normals have a dot product
    /// above 0.5. It then remaps triangles onto the kept vertices and rebuilds vertices, normals
    /// and UVs. Every vertex is compared against all kept ones, so cost grows with vertices times
    /// kept vertices.
    /// </summary>
    void AutoWeld(Mesh mesh, float threshold)
{
    Vector3[] vertices = mesh.vertices;
    Vector3[] normals = mesh.normals;

    // Build new vertices & mapping table.
    List<int> mapping = new List<int>();
    List<Vector2> uvs = new List<Vector2>();

    // ctr advances with i, so each kept vertex keeps its own UV.
    int ctr = 0;
    for(int i=0; i<vertices.Length; i++)
    {
        bool welded = false;
        // mapping holds original indices of kept vertices, in order of first appearance.
        foreach(int j in mapping)
        {
            if(Vector3.Dot(normals[j], normals[i]) > 0.5f && (Vector3.Distance(vertices[j],vertices[i]) <= threshold))
            {
                welded = true;
                break;
            }
        }
        if (!welded)
        {
            mapping.Add(i);
            uvs.Add(mesh.uv[ctr]);
        }

        ctr++;
    }

    // Build new triangles.
    int[] tris = mesh.triangles;
    for(int i=0; i<tris.Length; i++)
    {
        // The first kept vertex that matches is chosen, the same one that absorbed this vertex in
        // the first pass. A kept vertex matches itself.
        for(int j=0; j<mapping.Count; j++)
        {
            if(Vector3.Dot(normals[mapping[j]], normals[tris[i]]) > 0.5f && (Vector3.Distance(vertices[mapping[j]],vertices[tris[i]]) <= threshold))
            {
                tris[i] = j;
                break;
            }
        }
    }

    // Build new vertices.
    Vector3[] newVertices = new Vector3[mapping.Count];
    Vector3[] newNormals = new Vector3[mapping.Count];
    for(int i=0; i<newVertices.Length; i++)
    {
        newVertices[i] = vertices[mapping[i]];
        newNormals[i] = normals[mapping[i]];
    }

    // Clearing triangles first stops the old indices from being checked against the shorter vertex
    // array.
    mesh.triangles = null;
    mesh.vertices = newVertices;
    mesh.normals = newNormals;
    mesh.triangles = tris;
    mesh.uv = uvs.ToArray();
    mesh.RecalculateBounds();
}

    void Start ()
    {
        var
            go  = Instantiate (decalsPrefab) as GameObject;

        m_Decals        = go.GetComponentInChildren <DS_Decals> ();

        if (m_Decals == null)
        {
            Debug.LogError ("The 'decalsPrefab' does not contain a 'DS_Decals' instance!");
        }
        else
        {
            m_DecalsMesh        = new DecalsMesh (m_Decals);
            m_DecalsMeshCutter  = new DecalsMeshCutter ();
            m_DecalsRenderer    = m_Decals.GetComponentInChildren <DS_DecalsMeshRenderer> ();
        }

        if (!carMesh)
        {
			carMesh = utiles.findChildByName<MeshFilter>(gameObject, "nissan_gtr_body");

            GameObject gobj =  Instantiate (carMesh.gameObject )as GameObject;
            gobj.transform.parent = carMesh.transform.parent;
            gobj.transform.position = carMesh.transform.position;
            gobj.transform.rotation = carMesh.transform.rotation;
            // The clone is 1% larger, so its surface sits just outside the visible body.
            gobj.transform.localScale = carMesh.transform.localScale*1.01f;

            carMesh = gobj.GetComponent<MeshFilter>();

            //hide the mesh renderer of the copy
            MeshRenderer renderer= gobj.GetComponent<MeshRenderer>();
            renderer.enabled = false;

            Debug.Log("Orginal" + carMesh.mesh.vertices.Length);
            // Reading .mesh gives this filter its own mesh instance, so welding leaves the
            // original body's shared mesh untouched.
            AutoWeld(carMesh.mesh, 0.01f);
            Debug.Log("Welded" + carMesh.mesh.vertices.Length);

        }

        if (carMesh)
        {

            if (!carCollider)
            {
                carCollider = carMesh.gameObject.GetComponent<MeshCollider>();
            }

            // Reuses a collider already on the mesh object and adds one only when none exists.
            if (!carCollider)
            {
                carCollider = carMesh.gameObject.AddComponent<MeshCollider>();
            }
        }

    }

    /// <summary>
    /// Normalizes all three components despite the name. Near-zero vectors return zero instead of
    /// dividing by a tiny length.
    /// </summary>
    Vector3 Normalized2D(Vector3 vector)
    {
        float mag = vector.magnitude;;
        if (mag > 0.00001f)
        {
            return vector / mag;

        }
        return Vector3.zero;
    }

    /// <summary>
    /// Clamps the projection of vPoint onto segment A–B. Distance and dot use Vector2, so z is
    /// ignored. With A=(0,0), B=(10,0) and P=(4,3), t=4 gives (4,0,0). With P=(-2,1), t=-2 returns
    /// A.
    /// </summary>
    Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
    {
        var vVector1 = vPoint - vA;
        var vVector2 = Normalized2D(vB - vA);

        var d = Vector2.Distance(vA, vB);
        var t = Vector2.Dot(vVector2, vVector1);

        if (t <= 0)
            return vA;

        if (t >= d)
            return vB;

        var vVector3 = vVector2 * t;

        var vClosestPoint = vA + vVector3;

        return vClosestPoint;
    }

    Vector3 Closest(Vector3 vA, Vector3 vB, Vector3 vPoint)
    {
       // Unclamped projection onto the infinite line through vA and vB.
       return Vector3.Project(vPoint - vA, vB - vA) + vA;
    }

    Vector3 ClosestToBodayAxis(Vector3 vPoint)
    {

       // Looks up the backAxis and frontAxis children on every call.
       return ClosestPointOnLine (utiles.findChildByName<Transform>(transform, "backAxis").position,
       utiles.findChildByName<Transform>(transform, "frontAxis").position, vPoint);
    }


    void Update ()
    {
        if (clearAllDecals)
        {
            clearAllDecals = false;
            // Removes projectors from the end until the list is empty, then rebuilds the decal
            // meshes once.
            while (m_DecalProjectors.Count > 0)
            {
                var
                    _projector = m_DecalProjectors[m_DecalProjectors.Count - 1];

                m_DecalsMesh.RemoveProjector (_projector);
                m_DecalProjectors.RemoveAt (m_DecalProjectors.Count - 1);
            }
            m_Decals.UpdateDecalsMeshes (m_DecalsMesh);
        }

        if (packToObject)
        {

            var _object  = new GameObject ("TestPack");

            // Copies the current decal renderer output into a new child object.
            m_DecalsRenderer.toGameObject (_object, null);

            _object.transform.parent    = transform;
            packToObject                = false;
        }

        // Without Fire1, the frame continues only when decalsAngle changed. It then reuses the
        // last mouse position, so the newest decal is re-rotated in place.
        if (Input.GetButton ("Fire1"))
            mousePosition = Input.mousePosition;

        else if (lastDecalsAngle == decalsAngle)
            return;
        // True only on the press frame. That frame keeps the previous decal and starts a new one.
        bool fire1Down = Input.GetButtonDown ("Fire1");
        lastDecalsAngle = decalsAngle;

        var _ray    = Camera.main.ScreenPointToRay(mousePosition);
        RaycastHit hit;

        if (carCollider.Raycast(_ray,out hit, Mathf.Infinity))
        {
        // Drops the oldest projector once 50 exist.
        if (m_DecalProjectors.Count >= 50) {
            var _projector = m_DecalProjectors[0];
            m_DecalProjectors.RemoveAt(0);
            m_DecalsMesh.RemoveProjector(_projector);
        }
        // Outside the press frame, the newest projector is a preview and is replaced by the one
        // built below.
        if (m_DecalProjectors.Count> 0 && !fire1Down) {
                var
                _projector = m_DecalProjectors[m_DecalProjectors.Count - 1];
                m_DecalProjectors.RemoveAt(m_DecalProjectors.Count - 1);
                m_DecalsMesh.RemoveProjector (_projector);
                    }

            laserLine.position = hit.point;
            laserLine.rotation = Quaternion.LookRotation(hit.normal);
            // The projector starts decalProjectorOffset along the surface normal, e.g. 0.5 units
            // out.
            Vector3 projPoint = hit.point + decalProjectorOffset * hit.normal;
            Vector3 projFwd = laserLine.GetChild(0).forward;
            Vector3 projUp = laserLine.GetChild(0).up;
            // Orientation comes from laserLine's first child after laserLine faces the normal. It
            // is then turned by decalsAngle plus 180° about y.
            Quaternion projRot = Quaternion.LookRotation(projFwd,projUp);
            Quaternion randRot =  Quaternion.Euler(decalsAngle.x,decalsAngle.y + 180.0f,decalsAngle.z);
            projRot *= randRot;


            MeshCollider      collider  = carCollider;
            MeshFilter      filter  = carMesh;

            if (collider != null || filter != null)
            {
                Mesh        mesh    = filter.sharedMesh;

                if (mesh != null)
                {

                    var
                    _projector      = new DecalProjector (projPoint, projRot, decalScale,cullingAngle, meshOffset, m_UVRectangleIndex, m_UVRectangleIndex);
                    m_DecalProjectors.Add(_projector);
                    // The projector must be registered before the mesh is added, so that Add
                    // projects into it.
                    m_DecalsMesh.AddProjector(_projector);

                    Matrix4x4 worldToLocal = filter.transform.worldToLocalMatrix;
                    Matrix4x4 localToWorld = filter.transform.localToWorldMatrix;
                    m_DecalsMesh.Add(mesh, worldToLocal ,localToWorld);
                    // Cut, offset and update must follow Add in this order to clip, lift by
                    // meshOffset and then display the new geometry.
                    m_DecalsMeshCutter.CutDecalsPlanes(m_DecalsMesh);

                    m_DecalsMesh.OffsetActiveProjectorVertices();

                    m_Decals.UpdateDecalsMeshes(m_DecalsMesh);

                   // The UV rectangle advances only on a press, so a dragged preview keeps its
                   // texture.
                   if (fire1Down)
                    NextUVRectangleIndex();
                }

            }
        }
    }
}
