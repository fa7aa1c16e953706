// Stand-in for the LeanTween tweening library: the tweens that the game starts run over frame time
// on a hidden runner object, as LeanTween's own does, and end on their target value; a tween whose
// object is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutExpo }

public class LTDescr {
	internal GameObject target;
	internal Func<Vector3> from;
	internal Action<Vector3> apply;
	internal Vector3 start, to;
	internal float time, delay, passed;
	internal bool started;
	internal LeanTweenType ease;

	public LTDescr setDelay(float delay) {
		this.delay = delay;
		return this;
	}

	public LTDescr setEase(LeanTweenType ease) {
		this.ease = ease;
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate) {
		apply = v => onUpdate(v.x);
		return this;
	}

	/// <summary>
	/// Moves the tween on by deltaTime; true once it is over.
	/// </summary>
	internal bool update(float deltaTime) {
		if (!target) {
			return true;
		}
		passed += deltaTime;
		if (passed < delay) {
			return false;
		}
		if (!started) {
			started = true;
			start = from();
		}
		float t = time <= 0 ? 1 : Math.Min(1, (passed - delay) / time);
		if (ease == LeanTweenType.easeOutExpo && t < 1) {
			t = 1 - MathF.Pow(2, -10 * t);
		}
		apply?.Invoke(start + (to - start) * t);
		return passed - delay >= time;
	}
}

public class LeanTween : MonoBehaviour {
	static LeanTween runner;
	readonly List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) {
		return add(rectTrans.gameObject, () => rectTrans.localPosition, v => rectTrans.localPosition = v, to, time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) {
		return add(gameObject, () => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v, to, time);
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) {
		return add(rectTrans.gameObject, () => rectTrans.localScale, v => rectTrans.localScale = v, to, time);
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time) {
		return add(gameObject, () => new Vector3(from, 0, 0), null, new Vector3(to, 0, 0), time);
	}

	static LTDescr add(GameObject target, Func<Vector3> from, Action<Vector3> apply, Vector3 to, float time) {
		if (!runner) {
			runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
		}
		LTDescr tween = new LTDescr { target = target, from = from, apply = apply, to = to, time = time };
		runner.tweens.Add(tween);
		return tween;
	}

	void Update() {
		tweens.RemoveAll(t => t.update(Time.deltaTime));
	}
}
