// Stand-in for Unity's math types (not the engine): Mesh holds vertices and triangles; CombineMeshes merges them.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
        public int vertexCount => verts.Length;

        public void Clear() { verts = new Vector3[0]; tris = new int[0]; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which computes vertex normals from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { }

        /// <summary>
        /// mergeSubMeshes is ignored here, and all triangles go into one list, unlike Unity, which
        /// keeps a submesh per instance when it is false.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var v = new List<Vector3>();
            var t = new List<int>();
            foreach (var c in combine)
            {
                int offset = v.Count;
                foreach (var p in c.mesh.verts)
                    v.Add(useMatrices ? c.transform.MultiplyPoint3x4(p) : p);
                foreach (int i in c.mesh.tris)
                    t.Add(i + offset);
            }
            verts = v.ToArray();
            tris = t.ToArray();
        }
    }
}
