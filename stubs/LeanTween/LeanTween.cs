// Stand-in for the LeanTween tween package (LeanTween, LTDescr, LeanTweenType): tweens really move
// their values from where they are (when the delay has passed) to the target over the duration, with
// approximate easing curves, loops and ping-pong, and call setOnComplete at the end. A
// "LeanTween" object, kept across scenes, advances them each frame by Time.deltaTime; a tween whose
// target object has been destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
	notUsed, linear, once, clamp, pingPong, punch,
	easeInQuad, easeOutQuad, easeInOutQuad,
	easeInCubic, easeOutCubic, easeInOutCubic,
	easeInQuint, easeOutQuint, easeInOutQuint,
	easeInExpo, easeOutExpo, easeInOutExpo,
	easeInCirc, easeOutCirc, easeInOutCirc,
	easeInBack, easeOutBack, easeInOutBack
}

/// <summary>The up to four numbers a tween moves (a float, a vector or a colour).</summary>
internal struct LTValue
{
	public float x, y, z, w;
	public LTValue(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static LTValue operator +(LTValue a, LTValue b) { return new LTValue(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
	public static LTValue operator -(LTValue a, LTValue b) { return new LTValue(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
	public static LTValue operator *(LTValue a, float f) { return new LTValue(a.x * f, a.y * f, a.z * f, a.w * f); }
}

/// <summary>One tween; the set* calls configure it and return it for chaining.</summary>
public class LTDescr
{
	public int id;
	internal GameObject target;
	internal float time, delay, passed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal LeanTweenType loopType = LeanTweenType.once;
	internal int loopCount;          // legs still to play after this one; -1 forever
	internal bool started, reverse, done;
	internal LTValue from, to;
	internal Func<LTValue> get;
	internal Action<LTValue> set;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setDelay(float d) { delay = d; return this; }
	public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
	public LTDescr setLoopType(LeanTweenType type) { loopType = type; return this; }

	/// <summary>n plays in all (n below 0: forever).</summary>
	public LTDescr setLoopCount(int n)
	{
		if (loopType == LeanTweenType.once) loopType = LeanTweenType.clamp;
		loopCount = n < 0 ? -1 : Math.Max(0, n - 1);
		return this;
	}

	/// <summary>n trips there and back (below 0: forever).</summary>
	public LTDescr setLoopPingPong(int n = -1)
	{
		loopType = LeanTweenType.pingPong;
		loopCount = n < 0 ? -1 : Math.Max(0, n * 2 - 1);
		return this;
	}

	/// <summary>Advances by dt; false once it has finished.</summary>
	internal bool Tick(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return true;
			dt = -delay;
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			from = get();
		}
		passed += dt;
		while (time > 0f && passed >= time && (loopCount != 0))
		{
			passed -= time;
			if (loopCount > 0) loopCount--;
			if (loopType == LeanTweenType.pingPong) reverse = !reverse;
		}
		if (time <= 0f || passed >= time)
		{
			// Exact end value: the target, or the start for a punch or a ping-pong coming back.
			set(ease == LeanTweenType.punch || reverse ? from : to);
			return false;
		}
		float t = passed / time;
		float e = Ease(ease, reverse ? 1f - t : t);
		set(from + (to - from) * e);
		return true;
	}

	static float In(LeanTweenType family, float t)
	{
		switch (family)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeInQuint: return t * t * t * t * t;
			case LeanTweenType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case LeanTweenType.easeInCirc: return 1f - Mathf.Sqrt(Math.Max(0f, 1f - t * t));
			case LeanTweenType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
			default: return t;
		}
	}

	internal static float Ease(LeanTweenType type, float t)
	{
		if (type == LeanTweenType.punch) return Mathf.Sin(t * Mathf.PI * 3f) * (1f - t);
		if (type < LeanTweenType.easeInQuad) return t;
		// The curves come in threes, easeIn, easeOut and easeInOut of one family.
		LeanTweenType f = type - (type - LeanTweenType.easeInQuad) % 3;
		switch (type - f)
		{
			case 1: return 1f - In(f, 1f - t);
			case 2: return t < 0.5f ? In(f, t * 2f) / 2f : 1f - In(f, 2f - t * 2f) / 2f;
			default: return In(f, t);
		}
	}
}

public class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;
	static GameObject runner;

	/// <summary>Ticks every tween once a frame.</summary>
	class LeanTweenRunner : MonoBehaviour
	{
		void Update() { LeanTween.Advance(Time.deltaTime); }
	}

	internal static void Advance(float dt)
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.done) continue;
			if (d.target == null) { d.done = true; tweens.Remove(d); continue; }
			if (d.Tick(dt)) continue;
			d.done = true;
			tweens.Remove(d);
			if (d.onComplete != null) d.onComplete();
		}
	}

	static LTDescr Add(GameObject target, float time, LTValue to, Func<LTValue> get, Action<LTValue> set)
	{
		if (runner == null)
		{
			runner = new GameObject("LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(runner);
			runner.AddComponent<LeanTweenRunner>();
		}
		LTDescr d = new LTDescr { id = ++lastId, target = target, time = time, to = to, get = get, set = set };
		tweens.Add(d);
		return d;
	}

	static LTValue V(Vector3 v) { return new LTValue(v.x, v.y, v.z, 0f); }
	static LTValue V(Color c) { return new LTValue(c.r, c.g, c.b, c.a); }
	static LTValue V(float f) { return new LTValue(f, 0f, 0f, 0f); }
	static Color C(LTValue v) { return new Color(v.x, v.y, v.z, v.w); }

	// Positions: a RectTransform's anchoredPosition.
	public static LTDescr move(RectTransform rt, Vector3 to, float time)
	{
		return Add(rt.gameObject, time, V(to), () => V(rt.anchoredPosition3D), v => rt.anchoredPosition3D = new Vector3(v.x, v.y, v.z));
	}
	public static LTDescr move(RectTransform rt, Vector2 to, float time)
	{
		return Add(rt.gameObject, time, new LTValue(to.x, to.y, 0f, 0f), () => V(rt.anchoredPosition), v => rt.anchoredPosition = new Vector2(v.x, v.y));
	}
	public static LTDescr moveX(RectTransform rt, float to, float time)
	{
		return Add(rt.gameObject, time, V(to), () => V(rt.anchoredPosition.x), v => rt.anchoredPosition = new Vector2(v.x, rt.anchoredPosition.y));
	}
	public static LTDescr moveY(RectTransform rt, float to, float time)
	{
		return Add(rt.gameObject, time, V(to), () => V(rt.anchoredPosition.y), v => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, v.x));
	}

	// Scale: the transform's localScale.
	public static LTDescr scale(GameObject go, Vector3 to, float time) { return scale(go.transform, to, time); }
	public static LTDescr scale(Transform tr, Vector3 to, float time)
	{
		return Add(tr.gameObject, time, V(to), () => V(tr.localScale), v => tr.localScale = new Vector3(v.x, v.y, v.z));
	}
	public static LTDescr scaleX(GameObject go, float to, float time)
	{
		Transform tr = go.transform;
		return Add(go, time, V(to), () => V(tr.localScale.x), v => tr.localScale = new Vector3(v.x, tr.localScale.y, tr.localScale.z));
	}
	public static LTDescr scaleY(GameObject go, float to, float time)
	{
		Transform tr = go.transform;
		return Add(go, time, V(to), () => V(tr.localScale.y), v => tr.localScale = new Vector3(tr.localScale.x, v.x, tr.localScale.z));
	}

	/// <summary>Rotation about the z axis, in degrees (a RectTransform turns in its plane).</summary>
	public static LTDescr rotate(RectTransform rt, float to, float time)
	{
		return Add(rt.gameObject, time, V(to), () => V(Z(rt.localEulerAngles.z)), v => rt.localRotation = Quaternion.Euler(0f, 0f, v.x));
	}
	static float Z(float z) { return z > 180f ? z - 360f : z; }

	// Colour and alpha of the Graphic (Image or Text) on the object.
	public static LTDescr alpha(RectTransform rt, float to, float time)
	{
		Graphic g = rt.GetComponent<Graphic>();
		return Add(rt.gameObject, time, V(to), () => V(g.color.a), v => { Color c = g.color; c.a = v.x; g.color = c; });
	}
	public static LTDescr color(RectTransform rt, Color to, float time) { return GraphicColor(rt.GetComponent<Graphic>(), rt, to, time); }
	public static LTDescr textAlpha(RectTransform rt, float to, float time)
	{
		Text t = rt.GetComponent<Text>();
		return Add(rt.gameObject, time, V(to), () => V(t == null ? 1f : t.color.a), v => { if (t != null) { Color c = t.color; c.a = v.x; t.color = c; } });
	}
	public static LTDescr textColor(RectTransform rt, Color to, float time) { return GraphicColor(rt.GetComponent<Text>(), rt, to, time); }

	static LTDescr GraphicColor(Graphic g, RectTransform rt, Color to, float time)
	{
		return Add(rt.gameObject, time, V(to), () => g == null ? V(to) : V(g.color), v => { if (g != null) g.color = C(v); });
	}

	/// <summary>Stops every tween on the object (not its children), without completing them.</summary>
	public static void cancel(GameObject go)
	{
		foreach (LTDescr d in tweens.ToArray())
			if (ReferenceEquals(d.target, go)) { d.done = true; tweens.Remove(d); }
	}

	public static void cancel(int id)
	{
		foreach (LTDescr d in tweens.ToArray())
			if (d.id == id) { d.done = true; tweens.Remove(d); }
	}
}
