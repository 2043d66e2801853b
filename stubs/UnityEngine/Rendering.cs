// Stand-in for Unity's renderers, cameras, shaders and render textures: they hold their settings; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private static readonly List<string> SortingLayers = new List<string> { "Default" };

        [SerializeField]
        private bool m_Enabled = true;

        [SerializeField]
        private Material m_Material;

        [SerializeField]
        private int m_SortingOrder;

        [SerializeField]
        private string m_SortingLayerName = "Default";

        private bool _ownMaterial;
        private MaterialPropertyBlock _block;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; _ownMaterial = false; }
        }

        public Material material
        {
            get
            {
                if (!_ownMaterial && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    _ownMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; _ownMaterial = true; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        public int sortingLayerID
        {
            get
            {
                if (!SortingLayers.Contains(m_SortingLayerName))
                {
                    SortingLayers.Add(m_SortingLayerName);
                }
                return SortingLayers.IndexOf(m_SortingLayerName);
            }
            set { m_SortingLayerName = value >= 0 && value < SortingLayers.Count ? SortingLayers[value] : "Default"; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block = properties == null ? null : properties.Copy();
        }
    }

    public enum SpriteDrawMode
    {
        Simple,
        Sliced,
        Tiled
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private Color m_Color = Color.white;

        [SerializeField]
        private bool m_FlipX;

        [SerializeField]
        private bool m_FlipY;

        [SerializeField]
        private SpriteDrawMode m_DrawMode;

        [SerializeField]
        private Vector2 m_Size = Vector2.one;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
        }

        public SpriteDrawMode drawMode
        {
            get { return m_DrawMode; }
            set { m_DrawMode = value; }
        }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> _blendShapes = new Dictionary<int, float>();

        public float GetBlendShapeWeight(int index)
        {
            float weight;
            return _blendShapes.TryGetValue(index, out weight) ? weight : 0f;
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            _blendShapes[index] = value;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Clear()
        {
            _values.Clear();
        }

        public void SetTexture(string name, Texture value)
        {
            _values[name] = value;
        }

        internal MaterialPropertyBlock Copy()
        {
            var copy = new MaterialPropertyBlock();
            foreach (var pair in _values)
            {
                copy._values[pair.Key] = pair.Value;
            }
            return copy;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader shader;
            // An unknown name gets a new shader made for it here, so the result is never null;
            // Unity returns null when no shader has that name.
            if (!Shaders.TryGetValue(name, out shader))
            {
                shader = Shaders[name] = new Shader { name = name };
            }
            return shader;
        }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private bool m_Orthographic;

        [SerializeField]
        private float m_OrthographicSize = 5f;

        [SerializeField]
        private float m_FieldOfView = 60f;

        [SerializeField]
        private float m_NearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public RenderTexture targetTexture { get; set; }

        public RenderTexture activeTexture
        {
            get { return targetTexture; }
        }

        private int PixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        private int PixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        private float Aspect
        {
            get { return PixelHeight == 0 ? 1f : (float)PixelWidth / PixelHeight; }
        }

        /// <summary>
        /// Draws nothing in this stub; Unity renders the camera's view into its target texture or
        /// the screen.
        /// </summary>
        public void Render()
        {
        }

        private float HalfHeight(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : distance * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        private Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var h = HalfHeight(local.z);
            if (h == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (h * Aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }

        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var h = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / PixelWidth, position.y / PixelHeight, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            var far = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> Pool = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            var texture = Pool.FirstOrDefault(t => t.width == width && t.height == height && t.depth == depthBuffer);
            if (texture == null)
            {
                return new RenderTexture(width, height, depthBuffer);
            }
            Pool.Remove(texture);
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !Pool.Contains(temp))
            {
                Pool.Add(temp);
            }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public sealed class Display
    {
        private static readonly Display MainDisplay = new Display();

        public static Display main
        {
            get { return MainDisplay; }
        }

        public int systemWidth
        {
            get { return Screen.currentResolution.width; }
        }

        public int systemHeight
        {
            get { return Screen.currentResolution.height; }
        }

        public int renderingWidth
        {
            get { return Screen.width; }
        }

        public int renderingHeight
        {
            get { return Screen.height; }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// These draw nothing in this stub; Unity draws them in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }
}
