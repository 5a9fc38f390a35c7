/*
 * Checks that MeshData combines meshes in world space and survives a binary file round trip, and
 * that the file reader rejects a file holding another type. Model builds the small source objects:
 * a mesh filter with fan-triangulated vertices and a renderer carrying one material named for its
 * mesh. The joined result is written under DataPath and read back, and the loaded copy must match
 * the assertions made before writing.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MeshDataTests : Engine
    {
        /// <summary>
        /// Builds a fan over the vertices: triangle i is (0, i+1, i+2), and its first index stays 0
        /// from the array's default. Four vertices give 2 triangles, 0,1,2 and 0,2,3; three
        /// vertices give one triangle, 0,1,2.
        /// </summary>
        static GameObject Model(string material, Vector3 position, params Vector3[] vertices)
        {
            GameObject go = new GameObject(material);
            go.transform.position = position;
            Mesh mesh = go.AddComponent<MeshFilter>().mesh;
            mesh.vertices = vertices;
            int[] triangles = new int[3 * (vertices.Length - 2)];
            for (int i = 0; i < vertices.Length - 2; i++)
            {
                triangles[3 * i + 1] = i + 1;
                triangles[3 * i + 2] = i + 2;
            }
            mesh.triangles = triangles;
            // The uv and normal arrays match the vertex count and are left zero-filled, so only
            // positions and indices carry test data.
            mesh.uv = new Vector2[vertices.Length];
            mesh.normals = new Vector3[vertices.Length];
            Material m = new Material(Shader.Find("Diffuse"));
            m.name = material;
            go.AddComponent<MeshRenderer>().sharedMaterials = new[] { m };
            return go;
        }

        [Fact]
        public void MeshesJoinInWorldSpaceAndSurviveAFile()
        {
            GameObject triangle = Model("decal", new Vector3(10f, 0f, 0f), Vector3.zero, Vector3.right, Vector3.up);
            GameObject quad = Model("road", Vector3.zero, Vector3.zero, Vector3.right, new Vector3(1f, 1f, 0f), Vector3.up);

            MeshData joined = new MeshData(triangle) + new MeshData(quad);
            // The expected order puts the right operand's submesh first ("road", the quad). The
            // triangle's indices are shifted by the quad's four vertices, to 4,5,6.
            Assert.Equal(new[] { "road", "decal" }, joined.materials);
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, joined.triangles[0]);
            Assert.Equal(new[] { 4, 5, 6 }, joined.triangles[1]);
            // Vertex 5 is the triangle's Vector3.right moved by its object position (10,0,0),
            // giving (11,0,0) in world space.
            Assert.Equal(new Vector3(11f, 0f, 0f), joined.vertices[5].ToVector3());

            string file = Path.Combine(DataPath, "decals.bin");
            MeshData.SerializeToFile(joined, file);
            MeshData loaded = (MeshData)MeshData.DeserializeFromFile(file);
            Assert.Equal(2, loaded.subMeshCount);
            Assert.Equal(new[] { 4, 5, 6 }, loaded.triangles[1]);
            Assert.Equal(new Vector3(11f, 0f, 0f), loaded.vertices[5].ToVector3());
            Assert.Equal(new[] { "road", "decal" }, loaded.materials);
        }

        [Fact]
        public void AFileHoldingAnythingButMeshDataIsRefused()
        {
            string file = Path.Combine(DataPath, "other.bin");
            MeshData.SerializeToFile(new System.Collections.Generic.List<string> { "x" }, file);
            // DeserializeFromFile must throw SerializationException when the file holds a
            // List<string>, not just return null.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => MeshData.DeserializeFromFile(file));
        }
    }
}
