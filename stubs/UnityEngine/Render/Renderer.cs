// Stand-in for UnityEngine (engine not rebuilt): Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh, Material, Shader (state only; Mesh data is kept and combined for real).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _shared = new Material[0];
        bool[] _own = new bool[0];
        public bool enabled = true;
        /// <summary>
        /// Unity's isVisible means some camera renders this renderer; here it only checks enabled
        /// and activeInHierarchy, with no culling.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial { get => _shared.Length > 0 ? _shared[0] : null; set => sharedMaterials = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])_shared.Clone(); set { _shared = (Material[])(value ?? new Material[0]).Clone(); _own = new bool[_shared.Length]; } }
        // Reading material(s) gives this renderer its own copies, as in Unity.
        public Material material
        {
            // The copy keeps the source material's name, whereas Unity gives an instanced material
            // the suffix " (Instance)".
            get { if (_shared.Length == 0) return null; Own(0); return _shared[0]; }
            set { if (_shared.Length == 0) { _shared = new Material[1]; _own = new bool[1]; } _shared[0] = value; _own[0] = true; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < _shared.Length; i++) Own(i); return (Material[])_shared.Clone(); }
            set { sharedMaterials = value; for (int i = 0; i < _own.Length; i++) _own[i] = true; }
        }
        void Own(int i) { if (!_own[i] && _shared[i] != null) _shared[i] = new Material(_shared[i]); _own[i] = true; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        bool _own;
        // Reading mesh gives this filter its own copy (a new empty mesh where there is none), as in Unity.
        public Mesh mesh
        {
            get { if (_mesh == null) { _mesh = new Mesh(); _own = true; } else if (!_own) { _mesh = _mesh.Copy(); _own = true; } return _mesh; }
        }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        Vector3[] _v = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public Vector2[] uv = new Vector2[0];
        List<int[]> subs = new List<int[]> { new int[0] };
        public Bounds bounds;
        public Mesh() { name = ""; }
        public Vector3[] vertices { get => (Vector3[])_v.Clone(); set { _v = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public int vertexCount => _v.Length;
        public int subMeshCount { get => subs.Count; set { while (subs.Count < value) subs.Add(new int[0]); if (value >= 0 && subs.Count > value) subs.RemoveRange(value, subs.Count - value); } }
        public int[] GetIndices(int sub) => (int[])subs[sub].Clone();
        /// <summary>
        /// The topology argument is ignored, so no submesh remembers whether it holds triangles,
        /// lines or points, unlike Unity, which stores it per submesh.
        /// </summary>
        public void SetIndices(int[] idx, MeshTopology topology, int sub) { subMeshCount = Math.Max(subMeshCount, sub + 1); subs[sub] = (int[])idx.Clone(); }
        public void RecalculateBounds()
        {
            if (_v.Length == 0) { bounds = new Bounds(); return; }
            Vector3 a = _v[0], b = _v[0];
            foreach (var p in _v) { a = Vector3.Min(a, p); b = Vector3.Max(b, p); }
            bounds = new Bounds((a + b) * 0.5f, b - a);
        }
        public void Clear() { _v = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; subs = new List<int[]> { new int[0] }; bounds = new Bounds(); }
        internal Mesh Copy()
        {
            var m = new Mesh { name = name + " Instance", _v = (Vector3[])_v.Clone(), normals = (Vector3[])normals.Clone(), tangents = (Vector4[])tangents.Clone(), uv = (Vector2[])uv.Clone(), bounds = bounds };
            m.subs = subs.Select(s => (int[])s.Clone()).ToList();
            return m;
        }
        public void CombineMeshes(CombineInstance[] parts, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var v = new List<Vector3>(); var n = new List<Vector3>(); var t = new List<Vector4>(); var u = new List<Vector2>();
            var newSubs = new List<int[]>(); var merged = new List<int>();
            foreach (var p in parts)
            {
                if (p.mesh == null) continue;
                var m = useMatrices ? p.transform : Matrix4x4.identity;
                int baseIndex = v.Count, count = p.mesh.vertexCount;
                v.AddRange(p.mesh._v.Select(m.MultiplyPoint3x4));
                n.AddRange(p.mesh.normals.Length == count ? p.mesh.normals.Select(x => m.MultiplyVector(x).normalized) : new Vector3[count]);
                t.AddRange(p.mesh.tangents.Length == count ? p.mesh.tangents.Select(x => { var d = m.MultiplyVector(x).normalized; return new Vector4(d.x, d.y, d.z, x.w); }) : new Vector4[count]);
                u.AddRange(p.mesh.uv.Length == count ? p.mesh.uv : new Vector2[count]);
                var idx = p.mesh.subs[Math.Min(p.subMeshIndex, p.mesh.subs.Count - 1)].Select(i => i + baseIndex);
                if (mergeSubMeshes) merged.AddRange(idx); else newSubs.Add(idx.ToArray());
            }
            Clear();
            _v = v.ToArray(); normals = n.ToArray(); tangents = t.ToArray(); uv = u.ToArray();
            subs = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (newSubs.Count > 0 ? newSubs : new List<int[]> { new int[0] });
            RecalculateBounds();
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        /// <summary>
        /// An unknown name makes and caches a new Shader here, so Find never returns null, unlike
        /// Unity, which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { lock (known) { if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader { name = name }; return s; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = -1;
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { name = source.name; shader = source.shader; renderQueue = source.renderQueue; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        T Get<T>(string n, T def) => props.TryGetValue(n, out var o) && o is T t ? t : def;
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
    }
}
