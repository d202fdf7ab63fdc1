// Replacement for the DOTween tween kit (DG.Tweening): tweens run each frame of the engine, with the
// eases, loops, delays, sequences and callbacks the game uses.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core { }

namespace DG.Tweening.Plugins.Options
{
	/// <summary>
	/// These option structs are empty in this stub, while DOTween's carry settings such as
	/// snapping.
	/// </summary>
	public struct FloatOptions { }
	public struct ColorOptions { }
	public struct VectorOptions { }
	public struct QuaternionOptions { }
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		readonly DOGetter<T1> getter;
		readonly DOSetter<T1> setter;
		readonly Func<T1, float, T1> at;
		T1 start;

		internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, Func<T1, float, T1> at, float duration)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.at = at;
			this.duration = duration;
			Tween.Run(this);
		}

		internal override void Startup() { start = getter(); }
		internal override void Apply(float f) { setter(at(start, f)); }
	}
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only a few of DOTween's eases exist here. Unset and any unlisted value use the OutQuad curve
	/// in Eased, which is also DOTween's default ease.
	/// </summary>
	public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic }
	public enum LoopType { Restart, Yoyo }
	public enum PathType { Linear, CatmullRom }
	public enum RotateMode { Fast, LocalAxisAdd }
	[Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

	public abstract class Tween
	{
		static readonly List<Tween> running = new List<Tween>();
		static bool hooked;

		internal object target;
		internal float duration, delay, position;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool ignoreTimeScale, started, completed, killed, paused;

		internal virtual void Startup() { }
		internal abstract void Apply(float f);
		internal virtual float FullDuration { get { return delay + (loops < 0 ? float.PositiveInfinity : duration * loops); } }

		internal static void Run(Tween t)
		{
			if (!hooked)
			{
				hooked = true;
				Engine.Updaters += Update;
				Engine.Resetting += running.Clear;
			}
			running.Add(t);
		}

		internal static void Stop(Tween t) { running.Remove(t); }
		internal static IEnumerable<Tween> Running() { return running.ToArray(); }

		static void Update()
		{
			foreach (Tween t in running.ToArray())
			{
				if (t.killed || t.target is UnityEngine.Object o && o == null)
				{
					running.Remove(t);
					continue;
				}
				if (!t.paused) t.Goto(t.position + (t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime));
			}
		}

		internal virtual void Goto(float p)
		{
			position = p;
			float t = p - delay;
			if (t < 0 || completed) return;
			if (!started)
			{
				started = true;
				if (!Safe(Startup)) return;
			}
			if (duration <= 0 || loops >= 0 && t >= duration * loops)
			{
				int last = Math.Max(loops, 1) - 1;
				if (Safe(() => Apply(loopType == LoopType.Yoyo && last % 2 == 1 ? 0f : 1f))) Complete();
				return;
			}
			int loop = (int)(t / duration);
			float f = (t - loop * duration) / duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
			Safe(() => Apply(Eased(f)));
		}

		// Like the kit's safe mode: a tween whose setter fails is killed without a word.
		bool Safe(Action action)
		{
			try { action(); return true; }
			catch (Exception) { killed = true; running.Remove(this); return false; }
		}

		internal void Complete()
		{
			completed = true;
			killed = true;
			running.Remove(this);
			if (onComplete != null) Engine.Guard(() => onComplete());
		}

		float Eased(float f)
		{
			switch (ease)
			{
				case Ease.Linear: return f;
				case Ease.InQuad: return f * f;
				case Ease.InOutQuad: return f < 0.5f ? 2 * f * f : -1 + (4 - 2 * f) * f;
				case Ease.InCubic: return f * f * f;
				case Ease.OutCubic: return (f - 1) * (f - 1) * (f - 1) + 1;
				default: return -f * (f - 2);
			}
		}
	}

	public abstract class Tweener : Tween { }

	public sealed class Sequence : Tween
	{
		readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();

		internal Sequence() { Run(this); }

		internal void Add(Tween t)
		{
			Stop(t);
			items.Add((t, duration));
			duration += t.FullDuration;
		}

		internal override void Apply(float f) { }

		internal override void Goto(float p)
		{
			position = p;
			float t = p - delay;
			if (t < 0 || completed) return;
			foreach ((Tween tween, float at) in items)
				if (t >= at && !tween.completed) tween.Goto(t - at);
			if (t >= duration) Complete();
		}
	}

	public class DOTween
	{
		public static Sequence Sequence() { return new Sequence(); }

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float, float, FloatOptions>(null, getter, setter, (s, f) => f >= 1 ? endValue : s + (endValue - s) * f, duration);
		}

		public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return new TweenerCore<Color, Color, ColorOptions>(null, getter, setter, (s, f) => new Color(s.r, s.g, s.b, f >= 1 ? endValue : s.a + (endValue - s.a) * f), duration);
		}
	}

	public static class DOVirtual
	{
		sealed class Delay : Tween { internal override void Apply(float f) { } }

		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Delay t = new Delay { duration = delay, ease = Ease.Linear, onComplete = callback, ignoreTimeScale = ignoreTimeScale };
			Tween.Run(t);
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
		{
			return new TweenerCore<float, float, FloatOptions>(target, () => target.volume, v => target.volume = v, (s, f) => f >= 1 ? endValue : s + (endValue - s) * f, duration);
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			int count = 0;
			foreach (Tween t in Tween.Running())
				if (ReferenceEquals(t.target, target)) { t.Kill(complete); count++; }
			return count;
		}

		static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, (s, f) => s + (end - s) * f, duration);
		}

		/// <summary>
		/// snapping is ignored here and in DOLocalMove, while DOTween rounds the tweened values to
		/// whole numbers when it is true.
		/// </summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, v => target.position = v, endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v,
				(s, f) => new Vector3(s.x + (endValue - s.x) * f, s.y, s.z), duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v,
				(s, f) => new Vector3(s.x, s.y + (endValue - s.y) * f, s.z), duration);
		}

		/// <summary>Fast turns the shortest way to the given angles; LocalAxisAdd adds them to the local rotation.</summary>
		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			if (mode == RotateMode.LocalAxisAdd)
				return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.localRotation, q => target.localRotation = q,
					(s, f) => s * Quaternion.Euler(endValue * f), duration);
			Quaternion end = Quaternion.Euler(endValue);
			return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.rotation, q => target.rotation = q,
				(s, f) => Quaternion.Slerp(s, end, f), duration);
		}
	}

	public static class TweenExtensions
	{
		/// <summary>With complete, the tween first jumps to its end and calls its OnComplete. Like the kit,
		/// a null tween is ignored.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed) return;
			if (complete && !t.completed && t.FullDuration < float.PositiveInfinity) t.Goto(t.FullDuration);
			t.killed = true;
			Tween.Stop(t);
		}

		public static T Play<T>(this T t) where T : Tween { t.paused = false; return t; }

		/// <summary>Sends the tween back to its start and pauses it there, until Play.</summary>
		public static void Rewind(this Tween t)
		{
			t.Goto(0);
			t.paused = true;
		}

		public static bool IsActive(this Tween t) { return t != null && !t.killed; }
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// Only Append exists in this stub. DOTween's Sequence also has Join, Insert, Prepend,
		/// AppendInterval and AppendCallback.
		/// </summary>
		public static Sequence Append(this Sequence s, Tween t) { s.Add(t); return s; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
	}
}
