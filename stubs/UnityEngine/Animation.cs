// Part of a stand-in for the Unity engine (not Unity): legacy Animation with clips, states, curves
// on child positions and clip events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		/// <summary>Straight lines between the keys.</summary>
		public float Evaluate(float time)
		{
			// This stub draws straight lines between keys. Unity interpolates along key tangents,
			// which give straight lines only for curves such as those made by Linear.
			if (time <= keys[0].time) {
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++) {
				if (time <= keys[i].time) {
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<Tuple<string, Type, string, AnimationCurve>> curves = new List<Tuple<string, Type, string, AnimationCurve>>();
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		/// <summary>The last key's time.</summary>
		public float length { get; private set; }

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(Tuple.Create(relativePath, type, propertyName, curve));
			length = Math.Max(length, curve.keys[curve.keys.Length - 1].time);
		}

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public sealed class AnimationState
	{
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float length { get { return clip.length; } }
		internal bool playing;
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> _states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name] { get { return _states.FirstOrDefault(s => s.name == name); } }

		/// <summary>Replaces the state of the same name.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			_states.RemoveAll(s => s.name == newName);
			_states.Add(new AnimationState { name = newName, clip = clip });
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			if (clip == null) {
				return false;
			}
			if (!_states.Any(s => s.clip == clip)) {
				AddClip(clip, clip.name);
			}
			return Play(_states.First(s => s.clip == clip).name);
		}

		/// <summary>Plays from the state's time, stopping the others; nothing on an inactive object.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null || !gameObject.activeInHierarchy) {
				return false;
			}
			foreach (AnimationState other in _states.Where(s => s != state && s.playing)) {
				other.playing = false;
				other.time = 0;
			}
			state.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in _states) {
				s.playing = false;
				s.time = 0;
			}
		}

		public bool IsPlaying(string name) { return this[name] != null && this[name].playing; }

		public int GetClipCount() { return _states.Count; }

		public IEnumerator GetEnumerator() { return _states.ToList().GetEnumerator(); }

		internal override Component CloneComponent()
		{
			Animation copy = (Animation)base.CloneComponent();
			copy._states = _states.Select(s => new AnimationState { name = s.name, clip = s.clip, time = s.time, speed = s.speed }).ToList();
			return copy;
		}

		/// <summary>Moves each playing state by speed x deltaTime, firing the events it passes.</summary>
		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in _states.Where(s => s.playing).ToList()) {
				float from = s.time;
				float to = from + s.speed * deltaTime;
				s.time = to;
				Apply(s.clip, Math.Max(0, Math.Min(s.length, to)));
				foreach (AnimationEvent e in s.clip.events) {
					if (to > from ? e.time >= from && e.time < to : e.time <= from && e.time > to) {
						Host.Send(gameObject, e.functionName, e);
					}
				}
				if (to > s.length || to < 0) {
					s.playing = false;
					s.time = 0;
				}
			}
		}

		void Apply(AnimationClip clip, float time)
		{
			// Only Transform localPosition curves are applied in this stub, and any name past x or
			// y is taken as z. Unity samples every curve, so the localScale.x curves that
			// Scenes.Clip adds take effect there but not here.
			foreach (var curve in clip.curves.Where(c => c.Item2 == typeof(Transform) && c.Item3.StartsWith("localPosition."))) {
				Transform target = curve.Item1 == "" ? transform : transform.Find(curve.Item1);
				if (target != null) {
					Vector3 p = target.localPosition;
					float value = curve.Item4.Evaluate(time);
					switch (curve.Item3) {
						case "localPosition.x": p.x = value; break;
						case "localPosition.y": p.y = value; break;
						default: p.z = value; break;
					}
					target.localPosition = p;
				}
			}
		}
	}
}
