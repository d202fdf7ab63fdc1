// Stand-in for the Unity engine's legacy animation: clips are names with a length; the Animation
// keeps which states play and moves their time each frame. No pose is computed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;
		public string name { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return clip.length > 0 ? time / clip.length : 1f; } }
		public WrapMode wrapMode { get { return clip.wrapMode == WrapMode.Default ? WrapMode.Once : clip.wrapMode; } }
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_Names = new List<string>();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		readonly Queue<string> queued = new Queue<string>();

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips.Add(clip);
			m_Names.Add(newName);
			states.Remove(newName);
		}

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState state))
				{
					int i = m_Names.LastIndexOf(name);
					if (i < 0) return null;
					states[name] = state = new AnimationState { name = name, clip = m_Clips[i] };
				}
				return state;
			}
		}

		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.playing) return true; return false; } }
		public bool IsPlaying(string name) { return this[name] != null && this[name].playing; }

		/// <summary>Plays the first clip added.</summary>
		public bool Play() { return m_Names.Count > 0 && Play(m_Names[0]); }

		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			Stop();
			if (!state.playing) state.time = state.time >= state.length ? 0 : state.time;
			state.playing = true;
			return true;
		}

		/// <summary>
		/// Starts the clip at once with no blending, so fadeLength is ignored, unlike Unity, which
		/// blends over that many seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }

		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue)
		{
			if (queue == QueueMode.PlayNow) { Play(name); this[name].time = 0; }
			else queued.Enqueue(name);
			return this[name];
		}

		public AnimationState PlayQueued(string name, QueueMode queue) { return CrossFadeQueued(name, 0, queue); }

		public void Stop()
		{
			// Keeps each state's time, unlike Unity, which rewinds a stopped animation to its
			// start.
			foreach (AnimationState s in states.Values) s.playing = false;
		}

		void Update()
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.playing) continue;
				s.time += Time.deltaTime * s.speed;
				if (s.time < s.length) continue;
				switch (s.wrapMode)
				{
					case WrapMode.Loop:
					// PingPong wraps to the start as Loop does here, unlike Unity, which plays
					// every other pass backward.
					case WrapMode.PingPong: s.time %= s.length; break;
					case WrapMode.ClampForever: s.time = s.length; break;
					default:
						s.playing = false;
						s.time = 0;
						if (queued.Count > 0) Play(queued.Dequeue());
						break;
				}
			}
		}
	}
}
