// Stand-in for the Unity engine's rendering side: cameras, materials, renderers and the legacy GUI
// elements keep their state only; nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// Renderer.material here returns the stored material itself, so a change to it reaches every
	/// holder of that material. Unity instead gives the renderer its own copy on first access.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	public sealed class Camera : Behaviour
	{
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] RenderTexture m_TargetTexture;
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
	}

	public class Material : Object
	{
		[SerializeField] Texture m_MainTexture;
		[SerializeField] Color m_Color = Color.white;

		public Material() { }
		public Material(Material source)
		{
			m_MainTexture = source.m_MainTexture;
			m_Color = source.m_Color;
			name = source.name;
		}

		readonly System.Collections.Generic.Dictionary<string, Vector2> offsets = new System.Collections.Generic.Dictionary<string, Vector2>();

		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
		public static RenderTexture active { get; set; }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = { new Material() };

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material material { get { return m_Materials[0]; } set { m_Materials = new[] { value }; } }
		public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value; } }
		/// <summary>A unit box at the object, to its scale.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }
	public sealed class TrailRenderer : Renderer { }

	public sealed class Skybox : Behaviour
	{
		[SerializeField] Material m_Material = new Material();
		public Material material { get { return m_Material; } set { m_Material = value; } }
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;
		/// <summary>There is nothing to emit: playing changes nothing.</summary>
		public void Play() { }
	}

	public class GUIElement : Behaviour { }

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; }
		public Vector2 pixelOffset { get; set; }
	}
}
