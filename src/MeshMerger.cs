/*
 * Combines the meshes of tagged objects into one skinned mesh per slot, and each source object
 * acts as its own bone. The first call creates ten slots, each with an instance of
 * meshFiltersObjPreFab. A slot's source list is filled from gameObjectList only while it is empty,
 * so later calls rebuild from the same sources until ClearMeshFilters empties the slot. Merging
 * hides the sources' MeshRenderers and gives the slot the material of its last source.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
    private List<MeshFilter>[] meshFilters;
    private List<List<MeshFilter>> meshFiltersList = new List<List<MeshFilter>>();
    public Material[] materialList;
    public GameObject meshFiltersObjPreFab;
    public GameObject[] meshFiltersObj;

    public void ClearMeshFilters(int num)
    {
        // Empties slot num so the next MeshComBine call for it gathers sources again; the mesh
        // already built stays on its renderer.
        meshFiltersObj[num].GetComponent<SkinnedMeshRenderer>().material=null;
        meshFiltersList[num].Clear();
    }

    public void MeshComBine(GameObject[] gameObjectList, int num, string tag, int ListNum)//合并网格，分别为要合并的对象集，想要合并的对象数量，对象的标签，存储的List编号
    {

        // This holds only before the first call, because setup adds ten lists; after that, ListNum
        // must be 0 to 9.
        if (meshFiltersList.Count < 10)
        {
            meshFiltersObj = new GameObject[10];
            meshFilters = new List<MeshFilter>[10];
            materialList = new Material[10];

            for (int i = 0; i < meshFilters.Length; i++)
            {
                meshFiltersObj[i] = Instantiate(meshFiltersObjPreFab, transform);
                meshFilters[i] = new List<MeshFilter>();

            }

            for (int i = 0; i < meshFilters.Length; i++)
            {
                meshFiltersList.Add(meshFilters[i]);
            }
        }

        // A filled slot keeps its sources, so repeated calls re-merge the current meshes of the
        // same objects.
        if (meshFiltersList[ListNum].Count == 0)
        {
            for (int i = 0; i < gameObjectList.Length; i++)
            {
                if (gameObjectList[i].CompareTag(tag))
                {
                    meshFiltersList[ListNum].Add(gameObjectList[i].GetComponent<MeshFilter>());
                }
            }
        }

        int vertexLength = 0, normalsLength = 0, trisLength = 0, uvLength = 0;
        // The first pass only sizes the arrays; the slot ends up with the material of the last
        // source.
        foreach (var i in meshFiltersList[ListNum])
        {
            vertexLength = vertexLength + i.mesh.vertices.Length;
            normalsLength = normalsLength + i.mesh.normals.Length;
            trisLength = trisLength + i.mesh.triangles.Length;
            uvLength = uvLength + i.mesh.uv.Length;
            materialList[ListNum] = i.gameObject.GetComponent<MeshRenderer>().material;
        }

        Vector3[] vertexArray = new Vector3[vertexLength];
        Vector3[] normalsArray = new Vector3[vertexLength];
        // There is one bone per source with an identity bind pose, so each source's own transform
        // places its vertices.
        Transform[] bones = new Transform[meshFiltersList[ListNum].Count];
        Matrix4x4[] bindposes = new Matrix4x4[meshFiltersList[ListNum].Count];
        BoneWeight[] boneWeights = new BoneWeight[vertexLength];
        int[] tris = new int[trisLength];
        Vector2[] uvs = new Vector2[vertexLength];
        int index = 0;
        int nIndex = 0;
        int tIndex = 0;
        int uIndex = 0;
        int bonesIndex = 0;

        foreach (var i in meshFiltersList[ListNum])
        {
            foreach (var j in i.mesh.triangles)
                tris[tIndex++] = j + index;

            bones[bonesIndex] = i.transform;
            bindposes[bonesIndex] = Matrix4x4.identity;

            foreach (var j in i.mesh.vertices)
            {
                // Every vertex is fully weighted to the bone of its own source.
                boneWeights[index].weight0 = 1.0f;
                boneWeights[index].boneIndex0 = bonesIndex;
                vertexArray[index++] = j;
                
            }

            foreach (var j in i.mesh.normals)
                normalsArray[nIndex++] = j;

            foreach (var j in i.mesh.uv)
                uvs[uIndex++] = j;
            // A source without normals or UVs leaves zeros for its vertices, so the next source's
            // values start at its own first vertex.
            nIndex = uIndex = index;

            bonesIndex++;
            MeshRenderer lMesh = i.gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
            if (lMesh)
            {
                // Sources are hidden so that only the merged mesh is drawn.
                lMesh.enabled = false;
            }
        }

        Mesh mesh = new Mesh();
        mesh.name = gameObject.name;
        // More vertices than a 16-bit index reaches need 32-bit indices.
        if (vertexLength > 65535)
            mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        mesh.vertices = vertexArray;
        mesh.normals = normalsArray;
        mesh.boneWeights = boneWeights;
        mesh.uv = uvs;
        mesh.triangles = tris;
        mesh.bindposes = bindposes;
        SkinnedMeshRenderer smr = meshFiltersObj[ListNum].GetComponent<SkinnedMeshRenderer>();
        smr.sharedMesh = mesh;
        smr.bones = bones;
        smr.material = materialList[ListNum];
    }
}
