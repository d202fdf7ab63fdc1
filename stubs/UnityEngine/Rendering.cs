// Stand-in for the Unity engine's rendering side: cameras, materials, renderers and the legacy GUI
// elements keep their state only; nothing is drawn.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	public sealed class Camera : Behaviour
	{
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] int m_CullingMask = -1;
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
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

		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; }
		public Vector2 pixelOffset { get; set; }
	}
}
