// Stand-in for the NGUI kit's widgets: they keep their state (text, texture, colour, fill, values);
// nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour { }

public class UIWidget : UIRect
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
}

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mEnabled = true;

	/// <summary>Whether the button takes clicks; the button only keeps it.</summary>
	public bool isEnabled { get { return mEnabled; } set { mEnabled = value; } }
}

public class UIToggle : UIWidgetContainer
{
	/// <summary>
	/// A plain field: setting it fires no onChange, while NGUI's toggle value is a property that
	/// updates the toggle and notifies listeners.
	/// </summary>
	public bool value;
}

/// <summary>
/// Empty: pressing or hovering changes no scale, unlike NGUI's, which tweens the button's scale.
/// </summary>
public class UIButtonScale : MonoBehaviour { }

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	/// <summary>There is no audio device: the sound plays nowhere.</summary>
	public void Play() { }
}

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public FillDirection fillDirection;
	/// <summary>
	/// A plain field that is not clamped and fires no change event, while NGUI's progress bar
	/// clamps value to 0..1 and notifies on change.
	/// </summary>
	public float value;
}

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>Back to the start of the content.</summary>
	public void ResetPosition()
	{
		if (verticalScrollBar != null) verticalScrollBar.value = verticalScrollBar.fillDirection == UIProgressBar.FillDirection.TopToBottom ? 0 : 1;
		if (horizontalScrollBar != null) horizontalScrollBar.value = horizontalScrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft ? 1 : 0;
	}

	/// <summary>A positive delta moves toward the start of the content, as the mouse wheel does.</summary>
	public void Scroll(float delta)
	{
		if (verticalScrollBar != null)
			verticalScrollBar.value = Mathf.Clamp01(verticalScrollBar.value + (verticalScrollBar.fillDirection == UIProgressBar.FillDirection.TopToBottom ? -delta : delta));
		if (horizontalScrollBar != null)
			horizontalScrollBar.value = Mathf.Clamp01(horizontalScrollBar.value + (horizontalScrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft ? delta : -delta));
	}
}

public class UIGrid : UIWidgetContainer
{
	/// <summary>
	/// The cell height is fixed and the children go in one column, while NGUI's grid takes its
	/// arrangement and cell sizes from public fields.
	/// </summary>
	const float CellHeight = 150f;

	/// <summary>The active children, in order: hidden ones take no cell.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) list.Add(child);
		return list;
	}

	public Transform GetChild(int index) { return GetChildList()[index]; }

	/// <summary>Lays the children out in one column.</summary>
	public void Reposition()
	{
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++) children[i].localPosition = new Vector3(0, -i * CellHeight, 0);
	}
}

/// <summary>Receives the click the UI camera sends to a widget's object.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
	}

	void OnClick() { onClick?.Invoke(gameObject); }
}

/// <summary>A method of a script to call, as wired in the inspector.</summary>
[System.Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d.mTarget != null) Engine.Send(d.mTarget, d.mMethodName);
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
