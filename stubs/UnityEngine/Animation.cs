// Stand-in for the Unity engine: legacy Animation (the body's clips as its view names them, others made on first use, playing for their length), particles and audio.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers, PlayNow }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }
	public class AnimationClip : Object
	{
		public float length = 1f;
	}
	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1f;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
	}
	public class Animation : Behaviour, IEnumerable
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		// the clips the body was made with (its view's "clips" line); kept by copies
		internal AnimationClip[] clips = new AnimationClip[0];
		AnimationState current;
		void Known() { foreach (AnimationClip c in clips) if (!states.ContainsKey(c.name)) states[c.name] = new AnimationState { clip = c, wrapMode = wrapMode }; }
		float start;
		public WrapMode wrapMode;
		public AnimationCullingType cullingType;
		public AnimationState this[string name]
		{
			get
			{
				Known();
				// Unity gives null for a name without a clip. Here a state with a new one-second
				// clip is made instead, and Play always returns true.
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState { clip = new AnimationClip { name = name }, wrapMode = wrapMode };
				return s;
			}
		}
		public AnimationClip GetClip(string name) { return this[name].clip; }
		bool Looping(AnimationState s) { return (s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode) is WrapMode.Loop or WrapMode.PingPong or WrapMode.ClampForever; }
		float End { get { return current == null || current.speed == 0f ? float.MaxValue : start + current.length / System.Math.Abs(current.speed); } }
		public bool isPlaying { get { return current != null && (Looping(current) || Time.time < End); } }
		public bool Play(string animation) { current = this[animation]; start = Time.time; return true; }
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// Switches clips at once and ignores fadeLength, where Unity blends over it.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFadeQueued(string animation) { CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers); }
		public void CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			float at = isPlaying && !Looping(current) && queue == QueueMode.CompleteOthers ? End : Time.time;
			Play(animation);
			start = at;
		}
		public IEnumerator GetEnumerator() { Known(); return new List<AnimationState>(states.Values).GetEnumerator(); }
	}
	public class ParticleSystem : Component
	{
		public float startSize = 1f, startSpeed = 5f, gravityModifier;
		public bool enableEmission = true, isPlaying;
		public Color startColor = Color.white;
		public void Play() { isPlaying = true; }
	}
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public void Stop() { isPlaying = false; }
	}
}
