// Stand-in for Unity's Animation: named states with a length; Play and CrossFade make one play
// for its length (a looping one until stopped). Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		internal float myStart;
		internal bool myPlaying;

		public string name { get; internal set; }
		public float length { get; internal set; }
		public float speed = 1;
		public WrapMode wrapMode = WrapMode.Default;

		internal bool playing
		{
			get
			{
				if (!myPlaying) return false;
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever) return true;
				return (Time.time - myStart) * Math.Abs(speed) < length;
			}
		}
	}

	/// <summary>Named states with a length; Play and CrossFade make one play for its length, a looping one until stopped.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> myStates = new List<AnimationState>();

		/// <summary>Adds a state (a clip of the art, which is not in the sources) of the given length in seconds.</summary>
		public void AddClip(string name, float length)
		{
			myStates.Add(new AnimationState { name = name, length = length });
		}

		public AnimationState this[string name]
		{
			get { return myStates.Find(s => s.name == name); }
		}

		public bool isPlaying { get { return myStates.Exists(s => s.playing); } }

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			Stop();
			state.myPlaying = true;
			state.myStart = Time.time;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }

		public void Stop() { foreach (AnimationState s in myStates) s.myPlaying = false; }

		public IEnumerator GetEnumerator() { return myStates.ToArray().GetEnumerator(); }

		internal override void OnCloned()
		{
			List<AnimationState> states = new List<AnimationState>();
			foreach (AnimationState s in myStates) states.Add(new AnimationState { name = s.name, length = s.length, speed = s.speed, wrapMode = s.wrapMode });
			myStates = states;
		}
	}
}
