/*
 * Merges the meshes of all child MeshFilters into one skinned mesh on this object, with one bone
 * per source mesh so each part keeps its own placement. It runs in edit mode: setting
 * combineChildren makes Update gather the children, hide them, create an empty GameObject per
 * child as its bone, and then build the mesh. AddGameObject must run before CombineMeshes, because
 * the meshes, transforms and gameObjects lists it fills are read in parallel by bone index. Start
 * must already have created those lists.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CombineSkinnedMeshes : MonoBehaviour
{
    public bool combineChildren;
    public Material partMat;

    /// <summary>
    /// Original child transforms, in the same order as meshes and gameObjects; each one's local
    /// pose is copied onto the bone with the same index.
    /// </summary>
    List<Transform> transforms;
    List<GameObject> gameObjects;

    Mesh mesh;
    Mesh newMesh;

    SkinnedMeshRenderer _renderer;

    List<int> triangles;
    List<Vector3> vertices;
    List<Vector2> uv;
    List<BoneWeight> weights;


    List<Mesh> meshes;

    GameObject trash;

    void Start()
    {
        gameObjects = new List<GameObject>();
        mesh = new Mesh();
        newMesh = new Mesh();
        meshes = new List<Mesh>();
        transforms = new List<Transform>();
    }

    void AddGameObject()
    {
        MeshFilter[] _myMeshFilterArray = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter child in _myMeshFilterArray)
        {
            meshes.Add(child.sharedMesh);
            transforms.Add(child.transform);

            // This empty object becomes the bone for the child's vertices; the child is
            // deactivated, not destroyed.
            GameObject go = new GameObject(child.gameObject.name);
            gameObjects.Add(go);
            child.gameObject.SetActive(false);
        }

    }

    void CombineMeshes()
    {
        triangles = new List<int>();
        vertices = new List<Vector3>();
        uv = new List<Vector2>();
        weights = new List<BoneWeight>();

        int vertCount = 0;

        int helper = 0;

        BoneWeight[] tempWeights = new BoneWeight[vertCount];

        newMesh = new Mesh();
        // 32-bit indices let the combined mesh go beyond the 65,535 vertices that the default
        // 16-bit index format allows.
        newMesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;

        int vertexCountAccum = 0;
        int boneIndex = 0;

        Transform[] bonesList = new Transform[gameObjects.Count];
        Matrix4x4[] bindPoses = new Matrix4x4[gameObjects.Count];

        Mesh[] tMeshes = meshes.ToArray();

        foreach (Mesh msh in tMeshes)
        {
            // add vertices
            foreach (Vector3 vt in msh.vertices)
            {
                vertices.Add(vt);
            }

            // add uv
            foreach (Vector2 tUv in msh.uv)
            {
                uv.Add(tUv);
            }

            // add triangle indices
            foreach (int tri in msh.triangles)
            {
                // Indices are shifted by the vertices already added. Example: if the first mesh
                // has 24 vertices, index 0 of the second mesh becomes 24.
                triangles.Add(tri + vertexCountAccum);
            }

            vertCount = msh.vertices.Length;
            helper = 0;
            tempWeights = new BoneWeight[vertCount];

            // Each vertex of this mesh is bound with full weight to the single bone for this mesh,
            // so moving that bone moves the whole part rigidly.
            for (helper = 0; helper < vertCount; helper++)
            {
                tempWeights[helper].boneIndex0 = boneIndex;
                tempWeights[helper].weight0 = 1f;
                weights.Add(tempWeights[helper]);
            }

            newMesh.vertices = vertices.ToArray();
            newMesh.uv = uv.ToArray();

            vertexCountAccum = vertices.Count;

            // The bone is parented here at identity pose before the bind pose is taken, so the
            // bind pose is measured with the bone on top of this object.
            bonesList[boneIndex] = gameObjects[boneIndex].transform;
            bonesList[boneIndex].parent = transform;
            bonesList[boneIndex].localRotation = Quaternion.identity;
            bonesList[boneIndex].localPosition = Vector3.zero;

            bindPoses[boneIndex] = bonesList[boneIndex].worldToLocalMatrix * transform.localToWorldMatrix;

            // After the bind pose is recorded, the bone takes the original child's local position,
            // rotation and scale.
            gameObjects[boneIndex].transform.localPosition = transforms[boneIndex].localPosition;
            gameObjects[boneIndex].transform.localRotation = transforms[boneIndex].localRotation;
            gameObjects[boneIndex].transform.localScale = transforms[boneIndex].localScale;

            boneIndex++;
        }

        // Triangles are assigned after all vertices, so every shifted index points to a vertex
        // that exists.
        newMesh.triangles = triangles.ToArray();

        newMesh.RecalculateNormals();

        // One weight per vertex and one bind pose per source mesh, in line with bonesList.
        newMesh.boneWeights = weights.ToArray();
        newMesh.bindposes = bindPoses;
        newMesh.RecalculateBounds();

        newMesh.Optimize();
        mesh.Clear();
        mesh = newMesh;

        _renderer = GetComponent<SkinnedMeshRenderer>();
        if (_renderer == null)
        {
            gameObject.AddComponent<SkinnedMeshRenderer>();
            _renderer = GetComponent<SkinnedMeshRenderer>();
        }

        _renderer.bones = bonesList;
        _renderer.material = partMat;
        _renderer.sharedMesh = mesh;
    }

    void Update()
    {
        if (combineChildren)
        {
            AddGameObject();
            CombineMeshes();
            // Cleared so the combine runs once each time the flag is set.
            combineChildren = false;
        }
    }
}
