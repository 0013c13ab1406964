// Stand-in for Unity's engine API: meshes, renderers, materials, textures, text assets and cameras.
// Nothing is drawn: meshes, UVs, pixels and bounds are kept so that the scripts' results can be read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector2[] m_uv = new Vector2[0];
        private int[] m_triangles = new int[0];

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
        public int vertexCount { get { return m_vertices.Length; } }

        /// <summary>The stand-in keeps the bounds current with the vertices.</summary>
        public Bounds bounds
        {
            get
            {
                if (m_vertices.Length == 0) { return new Bounds(); }
                Bounds b = new Bounds(m_vertices[0], Vector3.zero);
                foreach (Vector3 v in m_vertices) { b.Encapsulate(v); }
                return b;
            }
        }

        public void Clear() { m_vertices = new Vector3[0]; m_uv = new Vector2[0]; m_triangles = new int[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public void Optimize() { }

        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            List<int> triangles = new List<int>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null) { continue; }
                int offset = vertices.Count;
                foreach (Vector3 v in c.mesh.m_vertices) { vertices.Add(c.transform.MultiplyPoint3x4(v)); }
                uv.AddRange(c.mesh.m_uv);
                foreach (int t in c.mesh.m_triangles) { triangles.Add(t + offset); }
            }
            m_vertices = vertices.ToArray(); m_uv = uv.ToArray(); m_triangles = triangles.ToArray();
        }

        internal Mesh Copy() { return new Mesh { name = name, m_vertices = m_vertices, m_uv = m_uv, m_triangles = m_triangles }; }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        private Mesh m_mesh;

        /// <summary>
        /// Hands back the same object as sharedMesh, making an empty one if none is set; in Unity,
        /// reading mesh gives this object its own copy of a shared mesh, so edits here would not
        /// reach sharedMesh.
        /// </summary>
        public Mesh mesh { get { if (m_mesh == null) { m_mesh = new Mesh(); } return m_mesh; } set { m_mesh = value; } }
        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;
        public Material sharedMaterial;

        /// <summary>The mesh's bounds in world space.</summary>
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null) { return new Bounds(transform.position, Vector3.zero); }
                Bounds local = filter.sharedMesh.bounds;
                Vector3 min = local.min, max = local.max;
                Bounds b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                }
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public Color startColor, endColor;
        public float startWidth, endWidth;

        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the given name; Unity returns null when no shader of
        /// that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        protected int m_width, m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public class Texture2D : Texture
    {
        private Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width; m_height = height;
            m_pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1);
            return m_pixels[y * m_width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_width && y < m_height) { m_pixels[y * m_width + x] = color; }
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) { Array.Copy(m_pixels, (y + j) * m_width + x, block, j * blockWidth, blockWidth); }
            return block;
        }

        public void SetPixels(Color[] colors) { m_pixels = (Color[])colors.Clone(); }
        public void Apply() { }
    }

    public class TextAsset : Object
    {
        private readonly string m_text;

        public TextAsset(string text) { m_text = text; }

        public string text { get { return m_text; } }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.camera : null;
            }
        }

        /// <summary>An orthographic view looking down the z axis.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Ignores the orthographic flag and the camera's rotation, always mapping as an
            // orthographic view centred on the camera position; Unity also handles perspective
            // cameras and camera orientation.
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * halfWidth, c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(((position.x - c.x) / halfWidth + 1f) * 0.5f * Screen.width, ((position.y - c.y) / orthographicSize + 1f) * 0.5f * Screen.height, position.z - c.z);
        }
    }
}
