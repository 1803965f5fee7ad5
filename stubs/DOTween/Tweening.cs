// Plain stand-in for the tweening package (namespace DG.Tweening), written from the scripts' calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public enum LoopType { Restart, Yoyo }

	// A linear Vector3 animation of a target's value. loops: how many cycles, -1 for endless.
	public class Tween {
		internal readonly Component target;
		internal bool isPlaying = true;
		readonly Func<Vector3> getter;
		readonly Action<Vector3> setter;
		readonly Vector3 endValue;
		readonly float duration;
		Vector3 start, change;
		bool started, relative;
		int loops = 1;
		LoopType loopType = LoopType.Restart;
		float elapsed;

		internal Tween(Component target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) {
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
		}

		// The end value is added to the start value.
		public Tween SetRelative() { relative = true; return this; }
		public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }

		// Advances by deltaTime; false once every loop is done. The start value is read on the first step.
		internal bool Step(float deltaTime) {
			if (!started) {
				started = true;
				start = getter();
				change = relative ? endValue : endValue - start;
			}
			elapsed += deltaTime;
			int lastLoop = Math.Max(loops, 1) - 1;
			if (duration <= 0 || (loops >= 0 && elapsed >= duration * (lastLoop + 1))) {
				setter(ValueAt(lastLoop, 1f));
				return false;
			}
			int loop = (int)(elapsed / duration);
			setter(ValueAt(loop, elapsed / duration - loop));
			return true;
		}

		Vector3 ValueAt(int loop, float t) {
			switch (loopType) {
				case LoopType.Yoyo: return start + change * (loop % 2 == 0 ? t : 1f - t);
				default: return start + change * t;
			}
		}
	}

	// Hidden object that advances every tween each frame, created on first use.
	class TweenRunner : MonoBehaviour {
		static TweenRunner instance;
		readonly List<Tween> tweens = new List<Tween>();

		internal static Tween Add(Tween tween) {
			if (!instance) {
				GameObject holder = new GameObject("[Tweens]");
				DontDestroyOnLoad(holder);
				instance = holder.AddComponent<TweenRunner>();
			}
			instance.tweens.Add(tween);
			return tween;
		}

		// Returns how many tweens of the target changed state.
		internal static int SetPlaying(Component target, bool playing) {
			int count = 0;
			if (instance)
				foreach (Tween tween in instance.tweens)
					if (tween.target == target && tween.isPlaying != playing) {
						tween.isPlaying = playing;
						count++;
					}
			return count;
		}

		void Update() {
			foreach (Tween tween in tweens.ToArray())
				if (tween.target == null || (tween.isPlaying && !tween.Step(Time.deltaTime)))
					tweens.Remove(tween);
		}
	}

	public static class ShortcutExtensions {
		public static Tween DOScale(this Transform target, Vector3 endValue, float duration) {
			return TweenRunner.Add(new Tween(target, () => target.localScale, value => target.localScale = value, endValue, duration));
		}

		public static int DOPause(this Component target) { return TweenRunner.SetPlaying(target, false); }
		public static int DOPlay(this Component target) { return TweenRunner.SetPlaying(target, true); }
	}
}
