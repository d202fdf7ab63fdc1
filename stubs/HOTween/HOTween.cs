// Replacement for the HOTween tween kit (Holoville.HOTween): a property or field tweened by name,
// run each frame by the DOTween replacement.
using System.Reflection;
using DG.Tweening;
using UnityEngine;

namespace Holoville.HOTween.Core { }

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseInOutQuad }
	public enum LoopType { Restart, Yoyo }

	public abstract class ABSTweenComponent
	{
		internal Tween tween;
		public void Kill() { tween.Kill(); }
	}

	public class Tweener : ABSTweenComponent { }

	public class TweenParms
	{
		internal string property;
		internal object endValue;
		internal EaseType ease = EaseType.Linear;
		internal int loops = 1;
		internal LoopType loopType;

		public TweenParms Prop(string propName, object endVal) { property = propName; endValue = endVal; return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Loops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
	}

	public class HOTween : MonoBehaviour
	{
		/// <summary>Tweens a Color property or field of the target by its name.</summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			// Only Color is handled, and any other type makes the casts below throw, while HOTween
			// also tweens floats, vectors and other types.
			PropertyInfo property = target.GetType().GetProperty(parms.property);
			FieldInfo field = target.GetType().GetField(parms.property);
			Color start = (Color)(property != null ? property.GetValue(target) : field.GetValue(target));
			Color end = (Color)parms.endValue;
			Tween tween = DOTween.To(() => 0f, f =>
			{
				if (property != null) property.SetValue(target, Color.Lerp(start, end, f));
				else field.SetValue(target, Color.Lerp(start, end, f));
			}, 1f, duration);
			tween.SetEase(parms.ease == EaseType.EaseInOutQuad ? DG.Tweening.Ease.InOutQuad : DG.Tweening.Ease.Linear)
				.SetLoops(parms.loops, parms.loopType == LoopType.Yoyo ? DG.Tweening.LoopType.Yoyo : DG.Tweening.LoopType.Restart);
			return new Tweener { tween = tween };
		}
	}
}
