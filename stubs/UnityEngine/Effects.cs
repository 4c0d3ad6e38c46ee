// Stand-in for Unity's particle systems, animations and audio sources (engine replacement, see README): data holders that
// keep time. Animation.Play runs the clip for the length the player registered, then raises its animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public float startLifetime = 1f;
		public float startSpeed = 1f;
		internal bool playOnAwake = true;
		internal bool loop = true;
		internal float duration = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float playedFor;
		[NonSerialized] internal int emitted;

		public bool isPlaying { get { return playing; } }

		public bool isStopped { get { return !playing; } }

		public void Play()
		{
			playing = true;
			playedFor = 0f;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Clear()
		{
			emitted = 0;
		}

		public void Emit(int count)
		{
			// Emit only adds to a counter and no particles are simulated, whereas Unity creates
			// and moves real particles.
			emitted += count;
		}

		internal override bool Ticks { get { return true; } }

		internal override void OnBecameActive()
		{
			if (playOnAwake)
				Play();
		}

		internal override void EngineTick()
		{
			if (!playing)
				return;
			playedFor += Time.deltaTime;
			if (!loop && playedFor >= duration + startLifetime)
				playing = false;
		}
	}

	public sealed class AnimationState
	{
		public float speed = 1f;
		internal string name;
	}

	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] AnimationState current;
		[NonSerialized] float playedFor;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool isPlaying { get { return current != null; } }

		/// <summary>
		/// Play always returns true, even for a clip name that was never registered, whereas Unity
		/// returns false when it has no clip to play.
		/// </summary>
		public bool Play(string animation)
		{
			current = this[animation];
			playedFor = 0f;
			return true;
		}

		/// <summary>
		/// fadeLength is ignored and the clip switches at once, whereas Unity blends the two
		/// animations over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		internal override bool Ticks { get { return true; } }

		internal override void EngineTick()
		{
			if (current == null || !enabled)
				return;
			Host.Clip clip;
			Host.clips.TryGetValue(current.name, out clip);
			playedFor += Time.deltaTime * Mathf.Abs(current.speed);
			if (clip != null && playedFor < clip.length)
				return;
			current = null;
			if (clip != null)
				foreach (string e in clip.events)
					gameObject.SendMessage(e, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float playedFor;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
			playedFor = 0f;
			if (playing && Host.LogAudio)
				Console.WriteLine("[audio] " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop()
		{
			playing = false;
		}

		internal override bool Ticks { get { return true; } }

		internal override void EngineTick()
		{
			if (!playing || loop)
				return;
			playedFor += Time.unscaledDeltaTime * Mathf.Abs(pitch);
			if (playedFor >= clip.length)
				playing = false;
		}
	}
}
