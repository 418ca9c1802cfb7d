/*
 * Merges the meshes under a GameObject into one mesh per material and runs from Start, including
 * in edit mode. Renderers are skipped if their own or any ancestor's name contains an exception
 * word, or if they have several materials, no material or no mesh. Each remaining renderer is
 * grouped by material. Its MeshFilter and MeshRenderer are destroyed, and a single combined mesh
 * is rebuilt on the group's head. Attach separately merges MeshData lists, built from MeshFilters
 * through an implicit conversion, into one mesh by hand.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

[ExecuteInEditMode]
public class MeshCombiner : MonoBehaviour
{
    /// <summary>
    /// Lowercase substrings matched against lowercased names, so "SteeringWheel" is excluded
    /// because it contains "ring".
    /// </summary>
    private static string[] Exceptions = new string[]
    {
        "rimsdummy",
        "exhaust",
        "lightplane",
        "brakelightmesh",
        "volumelightplane",
        "lefttrail",
        "righttrail",
        "shadow",
        "siren",
        "disk",
        "ring",
        "tire",
        "character",
        "halo"
    };
    
    public GameObject obj;
    
    void Start()
    {
        ResolveGameObject(obj);
    }

    class MeshDataHolder
    {
        public Transform head;
        public List<MeshData> meshdataList = new List<MeshData>();
        public List<CombineInstance> combineList = new List<CombineInstance>();
    }

    class MeshData
    {
        public int vertexCount;

        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public Vector4[] tangents;
        public int[] indices;

        public Matrix4x4 localToWorldMatrix;
        public Matrix4x4 worldToLocalMatrix;

        /// <summary>
        /// Copies the mesh arrays and only submesh 0 indices, warning when more submeshes exist.
        /// Both matrices are captured at conversion time, so later moves of the transform are not
        /// reflected.
        /// </summary>
        public static implicit operator MeshData(MeshFilter meshFilter)
        {
            Mesh m = meshFilter.mesh;
            if (m.subMeshCount > 1)
            {
                Debug.LogWarning(meshFilter.name + " has submesh");
            }

            MeshData data = new MeshData();
            data.vertexCount = m.vertexCount;
            data.vertices = m.vertices;
            data.normals = m.normals;
            data.uv = m.uv;
            data.tangents = m.tangents;
            data.indices = m.GetIndices(0);

            data.localToWorldMatrix = meshFilter.transform.localToWorldMatrix;
            data.worldToLocalMatrix = meshFilter.transform.worldToLocalMatrix;

            return data;
        }
    }

    public static void ResolveGameObject(GameObject obj)
    {
        Dictionary<Material, MeshDataHolder> meshHolders = new Dictionary<Material, MeshDataHolder>();

        Stopwatch sw = new Stopwatch();
        sw.Start();
        var list = new List<MeshRenderer>(obj.GetComponentsInChildren<MeshRenderer>());
        RemoveExceptions(list);
        
        foreach (var item in list)
        {
            // Multi-material renderers are left untouched because grouping is keyed by a single
            // shared material.
            if (item.GetComponent<Renderer>().sharedMaterials.Length > 1)
            {
                Debug.LogWarning(item.name + " has multi material :(");
                continue;
            }
            
            if (item.sharedMaterial == null)
            {
                continue;
            }

            MeshFilter mf = item.GetComponent<MeshFilter>();
            if (mf == null || mf.mesh == null)
            {
                Debug.LogWarning(item.name + " has no meshfilter or mesh is null");
                continue;
            }

            // The first renderer with a mesh found for a material becomes that group's head. The
            // combined mesh is attached to the head and expressed in its local space.
            if (!meshHolders.ContainsKey(item.sharedMaterial))
            {
                meshHolders.Add(item.sharedMaterial, new MeshDataHolder()
                {
                    head = item.transform
                });
            }

            // Goes through the implicit MeshFilter-to-MeshData conversion.
            meshHolders[item.sharedMaterial].meshdataList.Add(mf);
            Matrix4x4 matrix = Matrix4x4.identity;
            if (item.transform != meshHolders[item.sharedMaterial].head)
            {
                // Maps the item's local space into the head's local space; an item offset one unit
                // above the head with no rotation has its vertices shifted up by one. The head
                // itself uses identity.
                matrix = meshHolders[item.sharedMaterial].head.worldToLocalMatrix * item.transform.localToWorldMatrix;
            }

            meshHolders[item.sharedMaterial].combineList.Add(
                new CombineInstance() {mesh = mf.mesh, transform = matrix});

            // Destroying the head's own filter and renderer here is what lets AddComponent below
            // add new ones to the same object.
            DestroyImmediate(mf);
            DestroyImmediate(item);
        }

        foreach (var item in meshHolders)
        {
            var result = item.Value.head.gameObject;
            // Both flags make CombineMeshes merge into one submesh and apply each instance's
            // matrix.
            result.AddComponent<MeshFilter>().mesh.CombineMeshes(item.Value.combineList.ToArray(), true, true);
            result.AddComponent<MeshRenderer>().sharedMaterial = item.Key;
        }

        sw.Stop();
    }

    private static void RemoveExceptions(List<MeshRenderer> list)
    {
        list.RemoveAll(p =>
        {
            for (int i = 0; i < Exceptions.Length; i++)
            {
                if (ContainInSelfOrParents(Exceptions[i], p.transform))
                    return true;
            }
            return false;
        });
    }

    /// <summary>
    /// Walks up the hierarchy recursively until a name matches or the root is reached.
    /// </summary>
    private static bool ContainInSelfOrParents(string value, Transform head)
    {
        if (head.name.ToLower().Contains(value))
            return true;
        
        if (head.parent == null)
            return false;
        
        return ContainInSelfOrParents(value, head.parent);
    }

    /// <summary>
    /// Throws ArgumentNullException on a null or empty list. Array sizes are the sums of all vertex
    /// and index counts.
    /// </summary>
    private static Mesh Attach(List<MeshData> meshes)
    {
        if (meshes == null || meshes.Count == 0)
        {
            throw new System.ArgumentNullException();
        }
        
        Mesh meshResult = new Mesh();

        int vertexCount = 0, indicesCount = 0;

        for (int i = 0; i < meshes.Count; i++)
        {
            vertexCount += meshes[i].vertexCount;
            indicesCount += meshes[i].indices.Length;
        }
        
        var meshVertices = new Vector3[vertexCount];
        var meshNormals = new Vector3[vertexCount];
        var meshUvs = new Vector2[vertexCount];
        var meshTangents = new Vector4[vertexCount];
        var meshTriangles = new int[indicesCount];

        // Every vertex is expressed in the first mesh's local space.
        Matrix4x4 worldToLocalMatrix = meshes[0].worldToLocalMatrix;

        // data
        Matrix4x4 localToWorldMatrix;
        Vector3 globalVertex, globalNormal, globalTangent;
        int normalLength, tangentLength, uvLength;

        // start block
        int indexCount = 0;
        int vertexIndex = 0;

        for (int meshIndex = 0; meshIndex < meshes.Count; meshIndex++)
        {
            localToWorldMatrix = meshes[meshIndex].localToWorldMatrix;
            normalLength = meshes[meshIndex].normals.Length;
            tangentLength = meshes[meshIndex].tangents.Length;
            uvLength = meshes[meshIndex].uv.Length;
            for (int vertIndex = 0; vertIndex < meshes[meshIndex].vertexCount; vertIndex++)
            {
                globalVertex = localToWorldMatrix.MultiplyPoint(meshes[meshIndex].vertices[vertIndex]);
                // Each vertex goes to world space with its own mesh's matrix, then into the first
                // mesh's space; normals and tangents go through the same two steps without
                // translation.
                meshVertices[vertIndex + vertexIndex] = worldToLocalMatrix.MultiplyPoint(globalVertex);

                // Attributes a mesh lacks are left at zero for its vertices.
                if (normalLength > 0)
                {
                    globalNormal = localToWorldMatrix.MultiplyVector(meshes[meshIndex].normals[vertIndex]);
                    meshNormals[vertIndex + vertexIndex] = worldToLocalMatrix.MultiplyVector(globalNormal);
                }

                if (uvLength > 0)
                    meshUvs[vertIndex + vertexIndex] = meshes[meshIndex].uv[vertIndex];

                if (tangentLength > 0)
                {
                    globalTangent = localToWorldMatrix.MultiplyVector(meshes[meshIndex].tangents[vertIndex]);
                    meshTangents[vertIndex + vertexIndex] = worldToLocalMatrix.MultiplyVector(globalTangent);
                }
            }

            for (int indIndex = 0; indIndex < meshes[meshIndex].indices.Length; indIndex++)
            {
                // Indices are offset by the vertices already written; with an 8-vertex first mesh,
                // index 2 of the second becomes 10.
                meshTriangles[indIndex + indexCount] = (meshes[meshIndex].indices[indIndex] + vertexIndex);
            }
            indexCount += meshes[meshIndex].indices.Length;
            vertexIndex += meshes[meshIndex].vertexCount;
        }
        // end block

        meshResult.vertices = meshVertices;
        meshResult.normals = meshNormals;
        meshResult.tangents = meshTangents;
        meshResult.uv = meshUvs;
        meshResult.SetIndices(meshTriangles, MeshTopology.Triangles, 0);
        meshResult.RecalculateBounds();

        return meshResult;
    }
}
