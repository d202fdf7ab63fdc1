using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

public class Pulse : MonoBehaviour {

	private Vector3 vec3;
	private Tweener tween;

	/// <summary>
	/// Grows toward (1.28, 2, 2) over 0.5 s, then back, with no end; the tween is built only once,
	/// here, rewound while the object is inactive and killed with it.
	/// </summary>
	void Awake()
	{
		vec3 = new Vector3(1.28f, 2f, 2f);

		tween = gameObject.transform.DOScale(vec3, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
	}

	void OnEnable()
	{
		this.tween.Play ();
	}

	void OnDisable()
	{
		this.tween.Rewind ();
	}

	void OnDestroy()
	{
		this.tween.Kill ();
	}
}
