// Stand-in for Unity's rendering classes (UnityEngine is not available here): render state only, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        // Host: a plain material (Unity makes one from a shader).
        public Material() { name = "Material"; }
        public Material(Material source) { name = source.name; color = source.color; }

        public Color color { get; set; } = Color.white;
    }

    // Array getters and setters copy, as Unity's do.
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        int[] _triangles = new int[0];
        Vector2[] _uv = new Vector2[0];
        Color[] _colors = new Color[0];
        BoneWeight[] _boneWeights = new BoneWeight[0];
        Matrix4x4[] _bindposes = new Matrix4x4[0];

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            _vertices = source.vertices; _normals = source.normals; _triangles = source.triangles; _uv = source.uv;
            _colors = source.colors; _boneWeights = source.boneWeights; _bindposes = source.bindposes;
        }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        /// <summary>
        /// Any length is accepted here. Unity logs an error and refuses a vertex array that is
        /// smaller than the indices already in triangles need.
        /// </summary>
        public Vector3[] vertices { get => Copy(_vertices); set => _vertices = Copy(value); }
        public Vector3[] normals { get => Copy(_normals); set { if (SameSize(value, "normals")) _normals = Copy(value); } }
        public Vector2[] uv { get => Copy(_uv); set { if (SameSize(value, "uv")) _uv = Copy(value); } }
        /// <summary>
        /// Unlike normals and uv, colours get no length check here. Unity logs an out-of-bounds
        /// error for colours whose length is neither zero nor the vertex count.
        /// </summary>
        public Color[] colors { get => Copy(_colors); set => _colors = Copy(value); }
        public BoneWeight[] boneWeights { get => Copy(_boneWeights); set => _boneWeights = Copy(value); }
        public Matrix4x4[] bindposes { get => Copy(_bindposes); set => _bindposes = Copy(value); }

        // 16-bit indices (the default) reach vertex 65535 at most.
        public Rendering.IndexFormat indexFormat { get; set; }

        // A vertex attribute is empty or one per vertex; any other length is refused, as Unity does.
        bool SameSize(Array value, string attribute)
        {
            if (value == null || value.Length == 0 || value.Length == _vertices.Length) return true;
            Debug.LogError("Mesh." + attribute + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public int[] triangles
        {
            get => Copy(_triangles);
            set
            {
                // A count of indices that is not a multiple of three is accepted here. Unity logs
                // an error and refuses such a triangles array.
                foreach (int i in value ?? new int[0])
                    if (i < 0 || i >= _vertices.Length || (indexFormat == Rendering.IndexFormat.UInt16 && i > 65535))
                    {
                        Debug.LogError("Mesh.triangles is out of bounds of the vertices.");
                        return;
                    }
                _triangles = Copy(value);
            }
        }
    }

    namespace Rendering
    {
        public enum IndexFormat { UInt16, UInt32 }
    }

    public class MeshFilter : Component
    {
        [NonSerialized] bool ownsMesh;
        Mesh _mesh;

        public Mesh sharedMesh { get => _mesh; set { _mesh = value; ownsMesh = false; } }

        // The filter's own copy of the shared mesh, made on first use.
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh)
                {
                    _mesh = _mesh == null ? new Mesh() : new Mesh(_mesh);
                    ownsMesh = true;
                }
                return _mesh;
            }
            set { _mesh = value; ownsMesh = true; }
        }
    }

    public class Renderer : Component
    {
        [NonSerialized] bool ownsMaterial;
        Material _material;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get => _material; set { _material = value; ownsMaterial = false; } }

        // The renderer's own copy of the shared material, made on first use (a plain one when there is none).
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    _material = _material == null ? new Material() : new Material(_material);
                    _material.name += " (Instance)";
                    ownsMaterial = true;
                }
                return _material;
            }
            set { _material = value; ownsMaterial = false; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] _bones = new Transform[0];

        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get => (Transform[])_bones.Clone(); set => _bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
    }

    public class TextMesh : Component
    {
        string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
    }

    public class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }
}
