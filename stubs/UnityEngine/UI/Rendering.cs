// Stand-in for the Unity engine (UnityEngine): what is drawn. Canvases, cameras, renderers and particles hold
// their settings and draw nothing; textures, sprites, materials, shaders, fonts and meshes are plain holders of
// their properties (art is missing, so their pixels are blank).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float scaleFactor { get; set; } = 1f;

        public bool isRootCanvas
        {
            get { return rootCanvas == this; }
        }

        // The outermost canvas that this one lies in.
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    var canvases = t.GetComponents<Canvas>();
                    if (canvases.Length > 0)
                    {
                        root = canvases[0];
                    }
                }
                return root;
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }
    }

    public struct SortingLayer
    {
        private static readonly List<string> names = new List<string> { "Default" };

        // The project's sorting layers are not written here: each name gets its own id, Default 0.
        public static int NameToID(string name)
        {
            int index = names.IndexOf(name);
            if (index < 0)
            {
                names.Add(name);
                index = names.Count - 1;
            }
            return index;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
    }

    public class Camera : Behaviour
    {
        // The enabled camera tagged MainCamera; scene files (where the tag is set) are not written, so a
        // blank camera of a scene stands for it when none is tagged.
        public static Camera main
        {
            get
            {
                Camera blank = null;
                foreach (var camera in allCameras)
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (blank == null && camera.gameObject.placeholder)
                    {
                        blank = camera;
                    }
                }
                return blank;
            }
        }

        // The enabled cameras of active objects.
        public static Camera[] allCameras
        {
            get
            {
                var cameras = new List<Camera>();
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled)
                    {
                        cameras.Add(camera);
                    }
                }
                return cameras.ToArray();
            }
        }

        public float depth { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; }
        public bool hdr { get { return allowHDR; } set { allowHDR = value; } }
        public RenderTexture targetTexture { get; set; }

        // Camera space is the camera's own space turned to look down its negative z-axis, as the engine's is.
        public Matrix4x4 worldToCameraMatrix
        {
            get { return FlipZ * transform.worldToLocalMatrix; }
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            get { return transform.localToWorldMatrix * FlipZ; }
        }

        private static Matrix4x4 FlipZ
        {
            get { return Matrix4x4.Affine(new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f), new Vector3(0f, 0f, -1f), Vector3.zero); }
        }

        private int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        // Nothing is drawn.
        public void Render() { }

        // The view spans the screen; an orthographic camera shows 2 * orthographicSize world units from top to
        // bottom around its position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // A perspective camera maps one pixel to one world unit at any depth, and the camera's
            // rotation is ignored. Unity projects through the camera's field of view and
            // orientation, so there the points spread out with depth and turn with the camera.
            float unitsPerPixel = orthographic && pixelHeight > 0 ? orthographicSize * 2f / pixelHeight : 1f;
            Vector3 origin = transform.position;
            return new Vector3(origin.x + (position.x - pixelWidth / 2f) * unitsPerPixel, origin.y + (position.y - pixelHeight / 2f) * unitsPerPixel, origin.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // This is the inverse of ScreenToWorldPoint above and has the same limits: no
            // perspective projection and no rotation. Unity's result for a perspective or turned
            // camera differs.
            float pixelsPerUnit = orthographic && orthographicSize > 0f ? pixelHeight / (orthographicSize * 2f) : 1f;
            Vector3 origin = transform.position;
            return new Vector3((position.x - origin.x) * pixelsPerUnit + pixelWidth / 2f, (position.y - origin.y) * pixelsPerUnit + pixelHeight / 2f, position.z - origin.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            // The ray always points along world +z from a point on the near plane. In Unity the
            // ray follows the camera's view through that pixel, so it turns with the camera and,
            // for a perspective camera, fans out.
            return new Ray(origin, new Vector3(0f, 0f, 1f));
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; set; }
    }

    public static class Physics
    {
        // No collider is made from missing art, so a ray hits nothing.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public static class Graphics
    {
        // Nothing is drawn, so a render texture holds no image to copy.
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public sealed class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }

    public sealed class AudioListener : Behaviour { }

    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value ?? new Material[0]; }
        }

        // As in the engine, reading material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || m_Materials[0] == null)
                {
                    return null;
                }
                if (!ownMaterials.Contains(m_Materials[0]))
                {
                    // The copy keeps the source's name unchanged. Unity names the copy it makes
                    // here with an " (Instance)" suffix.
                    m_Materials[0] = new Material(m_Materials[0]);
                    ownMaterials.Add(m_Materials[0]);
                }
                return m_Materials[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (m_Materials[i] != null && !ownMaterials.Contains(m_Materials[i]))
                    {
                        m_Materials[i] = new Material(m_Materials[i]);
                        ownMaterials.Add(m_Materials[i]);
                    }
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        private readonly List<Material> ownMaterials = new List<Material>();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Mesh mesh
        {
            get
            {
                // Reading mesh gives the shared mesh itself and makes a new one only when none is
                // set. Unity gives the filter its own copy of a shared mesh on the first read. So
                // here, edits made through mesh also reach every other holder of that mesh.
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }
        public float time { get; set; }
        public bool loop { get; set; } = true;

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                system.m_Playing = true;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (var system in Systems(withChildren))
            {
                system.m_Playing = false;
            }
        }

        // No particle is made, so none is left alive.
        public bool IsAlive() { return false; }
        public bool IsAlive(bool withChildren) { return false; }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }

        public Vector2 texelSize
        {
            get { return new Vector2(width == 0 ? 0f : 1f / width, height == 0 ? 0f : 1f / height); }
        }
    }

    public sealed class Texture2D : Texture
    {
        // A blank texture loaded for missing art.
        private Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        // Nothing is drawn, so what is read from the screen or a render texture is blank.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        public void Apply(bool updateMipmaps = true) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;

        public Sprite() { }

        // A sprite of missing art shows a blank texture of its own name.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(0, 0) { name = name };
                }
                return m_Texture;
            }
            private set { m_Texture = value; }
        }

        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        // pivot is given as a share of the rect, and kept in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                name = texture != null ? texture.name : string.Empty,
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader() { }

        // Shaders are missing art: each name gives one blank shader of that name.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                // Find never gives null here. Unity gives null for a shader name it does not know.
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        // A blank material loaded for missing art.
        private Material() : this(Shader.Find("Standard")) { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source.properties)
            {
                properties[pair.Key] = pair.Value;
            }
            keywords.UnionWith(source.keywords);
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { properties[name] = value; }

        public Color GetColor(string name) { return Get(name, Color.white); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        private T Get<T>(string name, T fallback)
        {
            object value;
            return properties.TryGetValue(name, out value) && value is T ? (T)value : fallback;
        }
    }

    public sealed class Font : Object
    {
        public Material material { get; set; }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Triangles = new int[0];

        // Setting the vertices sets the bounds around them.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value ?? new Vector3[0];
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            // Indices are stored without a check. Unity refuses triangles whose indices point past
            // the end of the vertex array.
            set { m_Triangles = value ?? new int[0]; }
        }

        public Color[] colors { get; set; } = new Color[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            colors = new Color[0];
            uv = new Vector2[0];
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            // Topology and submesh are ignored. The indices replace the whole index list and read
            // back through triangles whatever their topology. Unity keeps them per submesh with
            // their topology.
            m_Triangles = (int[])indices.Clone();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
}
