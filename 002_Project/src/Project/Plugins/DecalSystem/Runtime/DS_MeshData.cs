/*
 * Captures a GameObject's mesh, baked into world space, as plain arrays that can be serialized,
 * and rebuilds a mesh and renderer from them. Vectors and colors are copied into nested classes
 * that hold only floats, so BinaryFormatter can write them. Materials are kept only by name and
 * are looked up again among the loaded materials when the mesh is rebuilt. The + operator merges
 * two captures into one multi-submesh mesh and pads optional channels so the per-vertex arrays
 * stay aligned. Saving and loading go through an in-memory stream and a file, and loading passes
 * each type through a binder that allows only primitives, strings, this class and its nested
 * types.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

[Serializable()]
public class MeshData
{
	/// <summary>
	/// Holds the floats of a Vector2; the public constructor sets both components to 1, which +
	/// uses as the fill value for missing uv1 and uv2.
	/// </summary>
	[Serializable()]
	public class sVector2
	{
		public float x;
		public float y;

		private sVector2(Vector2 vec)
		{
			x = vec.x;
			y = vec.y;
		}

		public sVector2()
		{
			x = y = 1;
		}

		public Vector2 ToVector2()
		{
			return new Vector2(x,y);
		}

		/// <summary>
		/// Converts each element through the implicit operator below, so each entry is a new
		/// object.
		/// </summary>
		public static sVector2[] FromVectors2(Vector2[] src)
		{
			sVector2[] ret = new sVector2[src.Length];
			for(int i = 0 ;i < src.Length; i++)
				ret[i] = src[i];
			
			return ret;
		}

		public static Vector2[] ToVectors2(sVector2[] src)
		{
			Vector2[] ret = new Vector2[src.Length];
			for(int i = 0 ;i < src.Length; i++)
	            ret[i] = src[i].ToVector2();        
			
			return ret;
		}

        public static implicit operator sVector2(Vector2 value)
        {
			return new sVector2(value);
        }
	}


	/// <summary>
	/// Holds the floats of a Vector3; it is built only through the implicit conversion, because its
	/// one constructor is private.
	/// </summary>
	[Serializable()]
	public class sVector3
	{
		public float x;
		public float y;
		public float z;
		
		private sVector3(Vector3 vec)
		{
			x = vec.x;
			y = vec.y;
			z = vec.z;
		}
		
		public Vector3 ToVector3()
		{
			return new Vector3(x,y,z);
		}

		public static sVector3[] FromVectors3(Vector3[] src)
		{
			sVector3[] ret = new sVector3[src.Length];
			for(int i = 0 ;i < src.Length; i++)
				ret[i] = src[i];
			
			return ret;
		}
		
		public static Vector3[] ToVectors3(sVector3[] src)
		{
			Vector3[] ret = new Vector3[src.Length];
			for(int i = 0 ;i < src.Length; i++)
				ret[i] = src[i].ToVector3();        
			
			return ret;
		}

		public static implicit operator sVector3(Vector3 value)
		{
			return new sVector3(value);
		}
	}

	/// <summary>
	/// The parameterless constructor yields (1,1,1,1), which is the tangent fill value used in +.
	/// </summary>
	[Serializable()]
	public class sVector4
	{
		public float x;
		public float y;
		public float z;
		public float w;
		
		private sVector4(Vector4 vec)
		{
			x = vec.x;
			y = vec.y;
			z = vec.z;
			w = vec.w;
		}
		
		public sVector4()
		{
			x = y = z = w = 1;
		}
		public Vector4 ToVector4()
		{
			return new Vector4(x,y,z,w);
		}

		public static sVector4[] FromVectors4(Vector4[] src)
		{
			sVector4[] ret = new sVector4[src.Length];
			for(int i = 0 ;i < src.Length; i++)
				ret[i] = src[i];
			
			return ret;
		}
		
		public static Vector4[] ToVectors4(sVector4[] src)
		{
			Vector4[] ret = new Vector4[src.Length];
			for(int i = 0 ;i < src.Length; i++)
				ret[i] = src[i].ToVector4();        
			
			return ret;
		}

		public static implicit operator sVector4(Vector4 value)
		{
			return new sVector4(value);
		}
	}

	/// <summary>
	/// Stores r, g, b, a in x, y, z, w; the default (1,1,1,1) is opaque white, which + uses for
	/// meshes without colors.
	/// </summary>
	[Serializable()]
	public class sColor
	{
		public float x;
		public float y;
		public float z;
		public float w;
		
		public sColor()
		{
			x = y = z = w = 1;
		}
		
		public sColor(Color color)
		{
			x = color.r;
			y = color.g;
			z = color.b;
			w = color.a;
		}
		
		public Color ToColor()
		{
			return new Color(x,y,z,w);
		}
		
		public static sColor[] FromColors(Color[] src)
		{
			sColor[] ret = new sColor[src.Length];
			for(int i = 0 ;i < src.Length; i++)
				ret[i] = src[i];
			
			return ret;
		}
		
		public static Color[] ToColors(sColor[] src)
		{
			Color[] ret = new Color[src.Length];
			for(int i = 0 ;i < src.Length; i++)
				ret[i] = src[i].ToColor();        
			
			return ret;
		}

		public static implicit operator sColor(Color value)
		{
			return new sColor(value);
		}
	}

	/// <summary>
	/// Checks each type name in the stream before deserialization creates that type. Array types
	/// are unwrapped to their element type, so int[][] is judged as int and passes. Any other type,
	/// or a name that does not resolve (GetType returns null because throwOnError is false), raises
	/// SerializationException and stops the load.
	/// </summary>
	private sealed class MeshDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName, false);
			Type element = type;
			while (element != null && element.IsArray)
				element = element.GetElementType();

			if (element == null || !(element.IsPrimitive || element == typeof(string) || element == typeof(MeshData) || element.DeclaringType == typeof(MeshData)))
			{
				throw new SerializationException("Unexpected type in mesh data: " + typeName);
			}
			return type;
		}
	}

	/// <summary>
	/// The per-vertex channels line up index for index with vertices; an empty array means the mesh
	/// lacked that channel.
	/// </summary>
	public sColor[] colors;
	public sVector3[] normals;
	public int subMeshCount;
	public sVector4[] tangents;
	/// <summary>
	/// Holds one index array per submesh; materials holds one name per renderer slot, in the same
	/// order.
	/// </summary>
	public int[][] triangles;
	public sVector2[] uv;
	public sVector2[] uv1;
	public sVector2[] uv2;
	public int vertexCount;
	public sVector3[] vertices;		
	public string [] materials;

	/// <summary>
	/// Requires a MeshFilter and a MeshRenderer on go. Positions go through localToWorldMatrix, and
	/// normals go through its inverse transpose and are renormalised, so the data is in world space
	/// and normals stay correct under non-uniform scale. Tangents are copied without
	/// transformation.
	/// </summary>
	public MeshData(GameObject go)
	{
		var mf = go.GetComponent<MeshFilter>() as MeshFilter;
		var m = mf.mesh;
		colors = sColor.FromColors(m.colors);		
		normals = new sVector3[m.normals.Length];
		Matrix4x4 normalMatrix = go.transform.localToWorldMatrix.inverse.transpose;
		for (int i = 0; i < normals.Length; i++)
			normals[i] = normalMatrix.MultiplyVector(m.normals[i]).normalized;
		subMeshCount = m.subMeshCount;
		tangents = sVector4.FromVectors4(m.tangents);
		triangles = new int[subMeshCount][];
		for(int i = 0; i < subMeshCount; ++i)
			triangles[i] = m.GetTriangles(i);
		uv= sVector2.FromVectors2(m.uv);
		uv1 = sVector2.FromVectors2(m.uv1);
		uv2 = sVector2.FromVectors2(m.uv2);
		vertexCount = m.vertexCount;
		vertices = new sVector3[m.vertices.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i] = go.transform.localToWorldMatrix.MultiplyPoint3x4(m.vertices[i]);
		}
		
		// Only the material names are kept; ToGameObject finds the materials again by these names.
		var mr = go.GetComponent<MeshRenderer>();
		var ms = mr.sharedMaterials;
		materials = new string[ms.Length];
		for(int i = 0; i < ms.Length; ++i)
			materials[i] = ms[i].name;
	}
	
	/// <summary>
	/// Returns a new array of dest's items followed by src's; a null or empty side adds nothing, so
	/// AddArray(null, [a,b]) gives [a,b].
	/// </summary>
	public static T[]  AddArray<T>(T[] dest, T[] src)  // generics allow you to pass in any type of array.
	 {
		List<T> copyList = new List<T>();
		addRange<T>(copyList,dest);
		addRange<T>(copyList,src);
		return copyList.ToArray();
	 }

	public static void addRange<T>(List<T> list, T[]range)
	{
		if (list == null)
		{
			return ;
		}
		if (range == null)
		{
			return;
		}
		if (range.Length == 0)
		{
			return;
		}

		for (int i = 0; i < range.Length; ++i)
		{
			list.Add(range[i]);
		}
	}

    /// <summary>
    /// Merges each vertex that lies within threshold of an earlier kept vertex, keeping the first
    /// vertex's uv. Each triangle index is then pointed at the first kept vertex within threshold
    /// of its old position. The work grows with the vertex count times the kept count. Only
    /// vertices, the flat triangle list and uv are rewritten.
    /// </summary>
    void AutoWeld(Mesh  mesh, float threshold)
 	{
         Vector3[] verts = mesh.vertices;
         List<Vector3> newVerts = new List<Vector3>();
         List<Vector2> newUvs = new List<Vector2>();
 		int i = 0;
         foreach (Vector3 vert in verts) 
 		{
 			bool found=false;
             foreach (Vector3 vert2 in newVerts) 
 			{
                 if (Vector3.Distance(vert2, vert) <= threshold) 
 					found=true;
 			}
 			if (!found)
 			{
                 newVerts.Add(vert);
                 newUvs.Add(mesh.uv[i]);
             }
             i++;
         }

         int[] tris = mesh.triangles;
         for (int n = 0; n < tris.Length; n++) 
 		{
             for (int c = 0; c < newVerts.Count; c++) 
	 		{
                 if (Vector3.Distance(newVerts[c], verts[tris[n]]) <= threshold) 
 				{
                     tris[n] = c;
 					break;
                 }
             }
         }

 		// Triangles are cleared first, so a shorter vertex array can be assigned without being
 		// checked against old indices that point past its end.
 		mesh.triangles = null;
         mesh.vertices = newVerts.ToArray();
         mesh.triangles = tris;
         mesh.uv = newUvs.ToArray();
         mesh.RecalculateBounds();

 	}

	/// <summary>
	/// Adds a MeshFilter and a MeshRenderer when they are absent, and always assigns a new Mesh.
	/// Vertices are set before triangles, and subMeshCount before SetTriangles, because indices and
	/// submesh slots are checked against them. Tangents are left empty.
	/// </summary>
	public void ToGameObject(GameObject go)
	{
		MeshFilter mf = go.GetComponent<MeshFilter>() as MeshFilter;
		if (mf == null)
		{
			mf = go.AddComponent<MeshFilter>() as MeshFilter;
		}

		var m = new Mesh();

		m.Clear();
		m.vertices = sVector3.ToVectors3(vertices);
		m.colors = sColor.ToColors(colors);		
		m.normals = sVector3.ToVectors3(normals);
		m.subMeshCount = subMeshCount;
		m.tangents = null;
		for (int i = 0; i < subMeshCount; ++i)
			m.SetTriangles(triangles[i],i);		
		m.uv = sVector2.ToVectors2(uv);
		m.uv1 = sVector2.ToVectors2(uv1);
		m.uv2 = sVector2.ToVectors2(uv2);
		mf.mesh = m;
		MeshRenderer mr = go.GetComponent<MeshRenderer>() as MeshRenderer;
		if (mr == null)
		{
			mr = go.AddComponent<MeshRenderer>() as MeshRenderer;
		}
		// Each name is matched against every loaded Material; the first equal name wins, and a
		// name with no match leaves its slot null.
		var mats = new Material[materials.Length];

        var aux = Resources.FindObjectsOfTypeAll(typeof(Material)) as Material[];
        for (int i = 0; i < materials.Length; ++i)
        {
            foreach(var o in aux) 
            {
                if (o.name.Equals(materials[i])) { 
                    mats[i] = o;
                    break;
                }
            }
        }

		mr.sharedMaterials = mats;
	}

    /// <summary>
    /// The returned stream is left at its end, so readers must rewind it, as SerializeToFile and
    /// DeserializeFromStream do.
    /// </summary>
    public static MemoryStream SerializeToStream(object o)
    {
        MemoryStream stream = new MemoryStream();
        IFormatter formatter = new BinaryFormatter();
        formatter.Serialize(stream, o);
        return stream;
    }

    /// <summary>
    /// The type names in the stream are filtered by MeshDataBinder, and the caller must cast the
    /// result.
    /// </summary>
    public static object DeserializeFromStream(MemoryStream stream)
    {
        IFormatter formatter = new BinaryFormatter();
        formatter.Binder = new MeshDataBinder();
        stream.Seek(0, SeekOrigin.Begin);
        object o = formatter.Deserialize(stream);
        return o;
    }

    /// <summary>
    /// Copies the whole serialized buffer to fileName, replacing any existing file.
    /// </summary>
    public static void SerializeToFile(object o, string fileName)
    {
		MemoryStream stream = SerializeToStream(o);
		stream.Position = 0;
	    FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write);
		byte[] bytes = new byte[stream.Length];
		stream.Read(bytes, 0, (int)stream.Length);
		file.Write(bytes, 0, bytes.Length);
		file.Close();
		stream.Close();
    }
    /// <summary>
    /// Reads the entire file into memory, rewinds, and deserializes through the binder.
    /// </summary>
    public static object DeserializeFromFile(string fileName)
    {
		MemoryStream stream = new MemoryStream();
		FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
	    byte[] bytes = new byte[file.Length];
	    file.Read(bytes, 0, (int)file.Length);
	    stream.Write(bytes, 0, (int)file.Length);
	    file.Close();
		stream.Position = 0;
		object o = DeserializeFromStream(stream);
		stream.Close();
		return o;	
    }

    /// <summary>
    /// Before saving, also builds a visible copy named testNewObj two units left of src, with src's
    /// rotation and scale.
    /// </summary>
    public static void SaveMeshToFile(GameObject src, string fileName)
    {
		MeshData md = new MeshData(src);
		
		var go = new GameObject("testNewObj");
		md.ToGameObject(go);
		go.transform.position = src.transform.position + Vector3.left*2.0f;
		go.transform.rotation = src.transform.rotation;
		go.transform.localScale = src.transform.localScale;
		SerializeToFile(md, fileName);
    }

    /// <summary>
    /// Replaces src's mesh and materials with the ones stored in the file; the cast yields null if
    /// the file holds a different allowed type.
    /// </summary>
    public static void LoadMeshFromFile(GameObject src, string fileName)
    {
		MeshData md = DeserializeFromFile(fileName) as MeshData;

		md.ToGameObject(src);
    }

	/// <summary>
	/// Merges src into dest and returns dest, and both operands are modified. In each concatenation
	/// src's items come first, so dest's triangle indices are shifted by src's vertex count and
	/// submesh i keeps material i.
	/// </summary>
	public static MeshData operator +(MeshData dest, MeshData src) 
	{
		// When only one side lacks colors, that side gets a new array of default white entries
		// sized to its vertex count, so the combined colors stay aligned with the combined
		// vertices. For example, src with 4 coloured vertices plus dest with 3 uncoloured vertices
		// gives 7 colors; when both sides lack colors, the result stays empty.
		if (src.colors.Length == 0 != (dest.colors.Length == 0))
		{
			if (src.colors.Length == 0)
			{
				src.colors = utiles.Populate(new MeshData.sColor[src.vertices.Length], ()=>new MeshData.sColor());
			}

			if (dest.colors.Length == 0)
			{
				dest.colors = utiles.Populate(new MeshData.sColor[dest.vertices.Length], ()=>new MeshData.sColor());
			}
		}
		dest.colors = AddArray<sColor>(src.colors, dest.colors);

		dest.normals = AddArray<sVector3>(src.normals, dest.normals);
		
		// Submesh counts add, and triangles gains src's submeshes followed by dest's.
		dest.subMeshCount += src.subMeshCount;

		// Tangents follow the same padding rule as colors, with (1,1,1,1) entries.
		if (src.tangents.Length == 0 != (dest.tangents.Length == 0))
		{
			if (src.tangents.Length == 0)
			{
				src.tangents = utiles.Populate(new MeshData.sVector4[src.vertices.Length], ()=>new MeshData.sVector4());
			}
			
			if (dest.tangents.Length == 0)
			{
				dest.tangents = utiles.Populate(new MeshData.sVector4[dest.vertices.Length], ()=>new MeshData.sVector4());
			}
		}
		dest.tangents = AddArray<sVector4>(src.tangents, dest.tangents);

        // With 4 src vertices, the dest triangle (0,1,2) becomes (4,5,6), which matches where
        // dest's vertices land after the concatenation below.
        for (int i = 0; i < dest.triangles.Length; ++i )
        {
            for (int j = 0; j < dest.triangles[i].Length; ++j)
            {
                dest.triangles[i][j] += src.vertices.Length;
            }
            
        }
		dest.triangles = AddArray<int[]>(src.triangles, dest.triangles);
		
		dest.uv = AddArray<sVector2>(src.uv, dest.uv);

		// uv1 and uv2 are padded like colors with (1,1) entries, while uv is concatenated without
		// padding.
		if (src.uv1.Length == 0 != (dest.uv1.Length == 0))
		{
			if (src.uv1.Length == 0)
			{
				src.uv1 = utiles.Populate(new MeshData.sVector2[src.vertices.Length], ()=>new MeshData.sVector2());
			}
			
			if (dest.uv1.Length == 0)
			{
				dest.uv1 = utiles.Populate(new MeshData.sVector2[dest.vertices.Length], ()=>new MeshData.sVector2());
			}
		}
		dest.uv1 = AddArray<sVector2>(src.uv1, dest.uv1);

		if (src.uv2.Length == 0 != (dest.uv2.Length == 0))
		{
			if (src.uv2.Length == 0)
			{
				src.uv2 = utiles.Populate(new MeshData.sVector2[src.vertices.Length], ()=>new MeshData.sVector2());
			}
			
			if (dest.uv2.Length == 0)
			{
				dest.uv2 = utiles.Populate(new MeshData.sVector2[dest.vertices.Length], ()=>new MeshData.sVector2());
			}
		}
		dest.uv2 = AddArray<sVector2>(src.uv2, dest.uv2);

		dest.vertices = AddArray<sVector3>(src.vertices, dest.vertices);

		dest.materials = AddArray<string>(src.materials, dest.materials);
		return dest;
	}
}
