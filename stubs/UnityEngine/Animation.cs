// Stand-in for the engine's animation (clips with events, states, layers) and particle emitters.
// Written for this project from the scripts' calls: only times and events are kept, nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's WrapMode also has PingPong and Clamp, which this stub lacks.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		/// <summary>
		/// Unity's AnimationClip has only a parameterless constructor and a read-only length, but
		/// this stub sets both here.
		/// </summary>
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float time, speed = 1, weight = 1;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled;
		internal int startFrame;
		internal float fadeLeft = -1;	// fading out: the seconds left until it stops
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / clip.length; } set { time = value * clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
		}
		public AnimationState this[string name]
		{
			get {
				AnimationState s = states.Find(x => x.name == name);
				if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = states[states.Count - 1]; }
				return s;
			}
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public int GetClipCount() { return states.Count; }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name); }
		// The others of the layer stop at once; a state that already plays keeps its time.
		public bool Play(string animation) { return Start(animation, -1); }
		// The others of the layer fade out over fadeLength, still playing, then stop.
		public void CrossFade(string animation, float fadeLength) { Start(animation, fadeLength); }
		public void CrossFade(string animation) { Start(animation, 0.3f); }
		public void Stop() { foreach (AnimationState s in states) Halt(s); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) Halt(s); }

		bool Start(string animation, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null) {
				Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in states)
				if (other != s && other.layer == s.layer && other.enabled) {
					if (fadeLength < 0) Halt(other);
					else if (other.fadeLeft < 0) other.fadeLeft = fadeLength;
				}
			// A state (re)started in a frame moves from the next one.
			if (!s.enabled) s.startFrame = Engine.Frame;
			s.enabled = true;
			s.fadeLeft = -1;
			return true;
		}
		static void Halt(AnimationState s) { s.enabled = false; s.time = 0; s.fadeLeft = -1; }

		internal void AutoPlay() { if (playAutomatically && clip != null) Play(); }

		internal override void OnCloned()
		{
			base.OnCloned();
			List<AnimationState> copies = new List<AnimationState>();
			foreach (AnimationState s in states)
				copies.Add(new AnimationState { clip = s.clip, name = s.name, speed = s.speed, weight = s.weight, layer = s.layer, wrapMode = s.wrapMode });
			states = copies;
		}

		// Moves each playing state on; the events whose time it passes go to the object's scripts.
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.ToArray()) {
				if (!s.enabled || dt == 0 || s.startFrame == Engine.Frame) continue;
				// Unity ramps weights during a cross-fade. Here weights never change, and the
				// fading state simply halts once fadeLeft runs out.
				if (s.fadeLeft >= 0 && (s.fadeLeft -= dt) <= 0) { Halt(s); continue; }
				float len = s.clip.length, prev = s.time, cur = prev + dt * s.speed;
				bool forward = s.speed >= 0;
				if (s.wrapMode == WrapMode.Loop && len > 0) {
					while (forward ? cur >= len : cur < 0) {
						Fire(s, prev, forward ? len : 0, true);
						prev = forward ? 0 : len;
						cur += forward ? -len : len;
					}
					Fire(s, prev, cur, false);
					s.time = cur;
					continue;
				}
				bool ended = forward ? cur >= len : cur <= 0;
				Fire(s, prev, ended ? (forward ? len : 0) : cur, ended);
				if (!ended) s.time = cur;
				else if (s.wrapMode == WrapMode.ClampForever) s.time = forward ? len : 0;
				else if (s.enabled) Halt(s);
			}
		}
		void Fire(AnimationState s, float from, float to, bool includeEnd)
		{
			foreach (AnimationEvent e in s.clip.events.ToArray()) {
				bool passed = from <= to ? e.time >= from && (e.time < to || includeEnd && e.time <= to)
					: e.time <= from && (e.time > to || includeEnd && e.time >= to);
				// Unity can pass an event's float, int or object parameter or the event itself,
				// but this stub only has and sends stringParameter.
				if (passed && !destroyed) gameObject.SendMessage(e.functionName, e.stringParameter);
			}
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		public float minSize, maxSize;
		public float maxEmission;
		float due;

		public void ClearParticles() { due = 0; }

		// Each particle sent flies along the emitter's forward axis; the first collider on its way is told.
		internal void Advance(float dt)
		{
			// Unity's legacy emitter moves particles over time at a rate between minEmission and
			// maxEmission. Here maxEmission particles a second each strike at once, at any range.
			if (!emit || !enabled || maxEmission <= 0) return;
			for (due += maxEmission * dt; due >= 1; due--) {
				Transform root = transform.root;
				RaycastHit hit;
				if (Physics.Cast(new Ray(transform.position, transform.forward), out hit, Mathf.Infinity, Physics.AllLayers,
					c => c.isTrigger || c.transform.root == root))
					hit.collider.gameObject.SendMessage("OnParticleCollision", gameObject);
			}
		}
	}
}
