// Stand-in for iTween (Bob Berkebile / Pixelplacement), the tweening plug-in: each call adds a component that tweens over frames. Written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only thirteen of iTween's ease types are here; iTween names such as easeInQuad or spring
	/// have no member in this stub.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInSine,
		easeInOutSine,
		easeOutCubic,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeOutCirc,
		easeInBounce,
		easeOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	enum Kind
	{
		MoveTo,
		MoveBy,
		ScaleTo,
		RotateTo,
		RotateBy,
		PunchPosition,
		PunchScale,
		Shake,
		Color,
		Value
	}

	// Frame times add up with rounding errors; a tween ends on the frame that reaches its time.
	const float Epsilon = 0.0001f;
	/// <summary>
	/// The seed is fixed, so every run gives the same run of shakes; iTween draws its shakes from
	/// UnityEngine.Random instead.
	/// </summary>
	static readonly System.Random shakeRandom = new System.Random(1);

	Kind kind;
	string type;
	string method;
	Hashtable args;

	float time = 1f;
	float delayLeft;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	bool isLocal;
	bool ignoreTimeScale;

	bool running;
	bool stopped;
	bool reverse;
	float runningTime;

	// Vector tweens: absolute ones go from start to end, relative ones (by, add, punch, shake) apply amount.
	Vector3 start;
	Vector3 end;
	Vector3 amount;
	Vector3 applied;

	// Color tweens: one start and end color per renderer or text.
	Component[] colorTargets;
	Color[] colorStart;
	Color[] colorEnd;

	float valueFrom;
	float valueTo;
	float value;

	// ---- static API ----

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(args.Length / 2);
		// With an odd count the last key is dropped without a word, whereas iTween's Hash logs an
		// error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveTo, "move", "to");
	}

	// Puts the object at the given place now and moves it back to where it was.
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			return;
		}
		args = Clean(args);
		bool local = IsLocal(args);
		Vector3 original = local ? target.transform.localPosition : target.transform.position;
		Vector3 from = Override(original, args, "position");
		if (local)
		{
			target.transform.localPosition = from;
		}
		else
		{
			target.transform.position = from;
		}
		args["position"] = original;
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
		Launch(target, args, Kind.MoveTo, "move", "to");
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveBy, "move", "by");
	}

	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveBy, "move", "add");
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ScaleTo, "scale", "to");
	}

	// Sets the scale now and scales back to what it was.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			return;
		}
		args = Clean(args);
		Vector3 original = target.transform.localScale;
		target.transform.localScale = Override(original, args, "scale");
		args["scale"] = original;
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
		Launch(target, args, Kind.ScaleTo, "scale", "to");
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateTo, "rotate", "to");
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateBy, "rotate", "add");
	}

	public static void PunchPosition(GameObject target, Vector3 amount, float time)
	{
		PunchPosition(target, Hash("amount", amount, "time", time));
	}

	public static void PunchPosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchPosition, "punch", "position");
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		PunchScale(target, Hash("amount", amount, "time", time));
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchScale, "punch", "scale");
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Shake, "shake", "position");
	}

	public static void ColorTo(GameObject target, Color color, float time)
	{
		Launch(target, Hash("color", color, "time", time), Kind.Color, "color", "to");
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeTo(GameObject target, int alpha, float time)
	{
		FadeTo(target, (float)alpha, time);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Color, "color", "to");
	}

	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		FadeFrom(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeFrom(GameObject target, int alpha, float time)
	{
		FadeFrom(target, (float)alpha, time);
	}

	// Sets the alpha of every renderer and text now and fades each back to its own color.
	public static void FadeFrom(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			return;
		}
		args = Clean(args);
		Component[] targets = ColorTargets(target);
		var original = new Color[targets.Length];
		for (int i = 0; i < targets.Length; i++)
		{
			original[i] = GetColor(targets[i]);
			SetColor(targets[i], TargetColor(original[i], args));
		}
		iTween tween = Launch(target, args, Kind.Color, "color", "to");
		if (tween != null)
		{
			tween.colorTargets = targets;
			tween.colorEnd = original;
		}
	}

	// Tweens a float from "from" to "to" and hands each step to onupdate.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value, "value", "float");
	}

	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		if (target == null)
		{
			return;
		}
		Stop(target);
		if (includechildren)
		{
			foreach (Transform child in target.transform)
			{
				Stop(child.gameObject, true);
			}
		}
	}

	// ---- set-up ----

	// Keys are case-insensitive ("EaseType", "isLocal", "loopType" appear).
	static Hashtable Clean(Hashtable args)
	{
		var clean = new Hashtable();
		if (args == null)
		{
			return clean;
		}
		foreach (DictionaryEntry entry in args)
		{
			string key = entry.Key as string;
			clean[key != null ? key.ToLowerInvariant() : entry.Key] = entry.Value;
		}
		return clean;
	}

	static iTween Launch(GameObject target, Hashtable args, Kind kind, string type, string method)
	{
		if (target == null)
		{
			return null;
		}
		args = Clean(args);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.type = type;
		tween.method = method;
		tween.args = args;
		// A "speed" key is never read here, so the duration comes only from "time" (default 1
		// second); iTween works the duration out from "speed" when it is given.
		if (args.Contains("time"))
		{
			tween.time = ToFloat(args["time"]);
		}
		if (args.Contains("delay"))
		{
			tween.delayLeft = ToFloat(args["delay"]);
		}
		// An ease or loop type given as a string is ignored here, leaving easeOutExpo or none.
		// iTween parses the name into the enum and only warns when the name is not known.
		if (args["easetype"] is EaseType)
		{
			tween.easeType = (EaseType)args["easetype"];
		}
		if (args["looptype"] is LoopType)
		{
			tween.loopType = (LoopType)args["looptype"];
		}
		tween.isLocal = IsLocal(args);
		tween.ignoreTimeScale = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
		return tween;
	}

	static bool IsLocal(Hashtable args)
	{
		return args["islocal"] is bool && (bool)args["islocal"];
	}

	static float ToFloat(object o)
	{
		return Convert.ToSingle(o);
	}

	static Vector3 ToVector(object o)
	{
		if (o is Vector2)
		{
			return (Vector2)o;
		}
		return (Vector3)o;
	}

	// The current vector with the hash's whole vector (under vectorKey) and its x, y, z put in.
	static Vector3 Override(Vector3 current, Hashtable args, string vectorKey)
	{
		Vector3 v = current;
		if (args.Contains(vectorKey))
		{
			v = ToVector(args[vectorKey]);
		}
		if (args.Contains("x"))
		{
			v.x = ToFloat(args["x"]);
		}
		if (args.Contains("y"))
		{
			v.y = ToFloat(args["y"]);
		}
		if (args.Contains("z"))
		{
			v.z = ToFloat(args["z"]);
		}
		return v;
	}

	// ---- frames ----

	void Update()
	{
		if (stopped)
		{
			return;
		}
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!running)
		{
			delayLeft -= dt;
			if (delayLeft > Epsilon)
			{
				return;
			}
			dt = Math.Max(0f, -delayLeft);
			Begin();
			if (stopped)
			{
				return;
			}
			running = true;
			CallBack("onstart");
		}

		runningTime += dt;
		if (runningTime < time - Epsilon)
		{
			float p = runningTime / time;
			Apply(reverse ? 1f - p : p);
			CallBack("onupdate");
			return;
		}

		Apply(reverse ? 0f : 1f);
		CallBack("onupdate");
		if (loopType == LoopType.none)
		{
			Dispose();
		}
		else
		{
			runningTime = 0f;
			if (loopType == LoopType.pingPong)
			{
				reverse = !reverse;
			}
		}
		CallBack("oncomplete");
	}

	void Dispose()
	{
		if (!stopped)
		{
			stopped = true;
			Destroy(this);
		}
	}

	// Takes the start values when the tween starts (after its delay) and ends an older tween of the same kind on the object.
	void Begin()
	{
		foreach (iTween other in GetComponents<iTween>())
		{
			if (ReferenceEquals(other, this) || other.stopped || !other.running || type == "value")
			{
				continue;
			}
			if (other.type != type || other.method != method)
			{
				continue;
			}
			if (SameArgs(other.args, args))
			{
				Dispose();
				return;
			}
			other.Dispose();
		}

		Transform t = transform;
		switch (kind)
		{
		// Path keys such as "path", "orienttopath" and "looktarget", which iTween's MoveTo
		// honours, are not read in this stub.
		case Kind.MoveTo:
			start = isLocal ? t.localPosition : t.position;
			end = Override(start, args, "position");
			break;
		case Kind.ScaleTo:
			start = t.localScale;
			end = Override(start, args, "scale");
			break;
		case Kind.RotateTo:
			start = isLocal ? t.localEulerAngles : t.eulerAngles;
			end = Override(start, args, "rotation");
			end = new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));
			break;
		case Kind.MoveBy:
		case Kind.RotateBy:
		case Kind.PunchPosition:
			amount = Override(Vector3.zero, args, "amount");
			applied = Vector3.zero;
			break;
		case Kind.PunchScale:
			start = t.localScale;
			amount = Override(Vector3.zero, args, "amount");
			break;
		case Kind.Shake:
			start = isLocal ? t.localPosition : t.position;
			amount = Override(Vector3.zero, args, "amount");
			break;
		case Kind.Color:
			if (colorTargets == null)
			{
				colorTargets = ColorTargets(gameObject);
			}
			colorStart = new Color[colorTargets.Length];
			bool preset = colorEnd != null;
			if (!preset)
			{
				colorEnd = new Color[colorTargets.Length];
			}
			for (int i = 0; i < colorTargets.Length; i++)
			{
				colorStart[i] = GetColor(colorTargets[i]);
				if (!preset)
				{
					colorEnd[i] = TargetColor(colorStart[i], args);
				}
			}
			break;
		case Kind.Value:
			// A missing "from" or "to" becomes 0, and the tween runs even without "onupdate".
			// iTween's ValueTo logs an error and starts nothing when any of the three is missing.
			valueFrom = args.Contains("from") ? ToFloat(args["from"]) : 0f;
			valueTo = args.Contains("to") ? ToFloat(args["to"]) : 0f;
			break;
		}
	}

	static bool SameArgs(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}
		foreach (DictionaryEntry entry in a)
		{
			if (!b.Contains(entry.Key) || !Equals(entry.Value, b[entry.Key]))
			{
				return false;
			}
		}
		return true;
	}

	// p is the linear progress 0..1 of this pass.
	void Apply(float p)
	{
		Transform t = transform;
		float e = Ease(easeType, p);
		switch (kind)
		{
		case Kind.MoveTo:
			if (isLocal)
			{
				t.localPosition = Lerp(start, end, e);
			}
			else
			{
				t.position = Lerp(start, end, e);
			}
			break;
		case Kind.ScaleTo:
			t.localScale = Lerp(start, end, e);
			break;
		case Kind.RotateTo:
			if (isLocal)
			{
				t.localEulerAngles = Lerp(start, end, e);
			}
			else
			{
				t.eulerAngles = Lerp(start, end, e);
			}
			break;
		// The "space" key is not read here. Moves, turns and punches always use the object's own
		// axes, whereas iTween honours Space.World when it is given.
		case Kind.MoveBy:
			t.Translate(Step(amount * e));
			break;
		case Kind.RotateBy:
			t.Rotate(Step(amount * e));
			break;
		case Kind.PunchPosition:
			t.Translate(Step(amount * Punch(p)));
			break;
		case Kind.PunchScale:
			t.localScale = start + amount * Punch(p);
			break;
		case Kind.Shake:
			Vector3 offset = Vector3.zero;
			if (p < 1f)
			{
				float left = 1f - p;
				offset = new Vector3(Shake(amount.x) * left, Shake(amount.y) * left, Shake(amount.z) * left);
			}
			if (isLocal)
			{
				t.localPosition = start + offset;
			}
			else
			{
				t.position = start + offset;
			}
			break;
		case Kind.Color:
			for (int i = 0; i < colorTargets.Length; i++)
			{
				if (colorTargets[i] != null)
				{
					Color a = colorStart[i];
					Color b = colorEnd[i];
					SetColor(colorTargets[i], new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e));
				}
			}
			break;
		case Kind.Value:
			value = valueFrom + (valueTo - valueFrom) * e;
			break;
		}
	}

	// The part of a relative tween not applied yet.
	Vector3 Step(Vector3 total)
	{
		Vector3 delta = total - applied;
		applied = total;
		return delta;
	}

	void CallBack(string key)
	{
		string name = args[key] as string;
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		GameObject target = args[key + "target"] as GameObject;
		if (ReferenceEquals(target, null))
		{
			target = gameObject;
		}
		if (target == null)
		{
			return;
		}
		object param = args[key + "params"];
		if (kind == Kind.Value && key == "onupdate")
		{
			param = value;
		}
		if (param != null)
		{
			target.SendMessage(name, param, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
		}
	}

	// ---- colors ----

	// Sprites, texts, and the material of any other renderer, on the object and its children.
	static Component[] ColorTargets(GameObject go)
	{
		// Children are always included here, and "includechildren" is ignored. In iTween, setting
		// that key to false limits a color tween to the object itself.
		var list = new List<Component>();
		foreach (SpriteRenderer sprite in go.GetComponentsInChildren<SpriteRenderer>(true))
		{
			list.Add(sprite);
		}
		foreach (TextMesh text in go.GetComponentsInChildren<TextMesh>(true))
		{
			list.Add(text);
		}
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			if (!(renderer is SpriteRenderer) && renderer.GetComponent<TextMesh>() == null)
			{
				list.Add(renderer);
			}
		}
		return list.ToArray();
	}

	static Color GetColor(Component c)
	{
		if (c is SpriteRenderer)
		{
			return ((SpriteRenderer)c).color;
		}
		if (c is TextMesh)
		{
			return ((TextMesh)c).color;
		}
		return ((Renderer)c).material.color;
	}

	static void SetColor(Component c, Color color)
	{
		if (c is SpriteRenderer)
		{
			((SpriteRenderer)c).color = color;
		}
		else if (c is TextMesh)
		{
			((TextMesh)c).color = color;
		}
		else
		{
			((Renderer)c).material.color = color;
		}
	}

	// The color a target goes to: "color" as a whole, then "alpha" on top.
	static Color TargetColor(Color current, Hashtable args)
	{
		Color c = current;
		if (args["color"] is Color)
		{
			c = (Color)args["color"];
		}
		if (args.Contains("alpha"))
		{
			c.a = ToFloat(args["alpha"]);
		}
		return c;
	}

	// ---- curves ----

	static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
	}

	static float DeltaAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d < 0f)
		{
			d += 360f;
		}
		return d > 180f ? d - 360f : d;
	}

	static float Shake(float range)
	{
		return (float)(shakeRandom.NextDouble() * 2.0 - 1.0) * range;
	}

	// A decaying oscillation that starts and ends at 0.
	static float Punch(float p)
	{
		if (p <= 0f || p >= 1f)
		{
			return 0f;
		}
		return (float)(Math.Pow(2.0, -10.0 * p) * Math.Sin(p * 2.0 * Math.PI / 0.3));
	}

	// Robert Penner's easing equations, as 0..1 progress.
	static float Ease(EaseType ease, float p)
	{
		const float s = 1.70158f;
		switch (ease)
		{
		case EaseType.easeInSine:
			return 1f - (float)Math.Cos(p * Math.PI / 2.0);
		case EaseType.easeInOutSine:
			return -((float)Math.Cos(Math.PI * p) - 1f) / 2f;
		case EaseType.easeOutCubic:
			return 1f - (1f - p) * (1f - p) * (1f - p);
		case EaseType.easeInExpo:
			return p <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (p - 1f));
		case EaseType.easeOutExpo:
			return p >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * p);
		case EaseType.easeInOutExpo:
			if (p <= 0f || p >= 1f)
			{
				return p <= 0f ? 0f : 1f;
			}
			return p < 0.5f ? (float)Math.Pow(2.0, 20.0 * p - 10.0) / 2f : (2f - (float)Math.Pow(2.0, -20.0 * p + 10.0)) / 2f;
		case EaseType.easeOutCirc:
			return (float)Math.Sqrt(1f - (p - 1f) * (p - 1f));
		case EaseType.easeInBounce:
			return 1f - OutBounce(1f - p);
		case EaseType.easeOutBounce:
			return OutBounce(p);
		case EaseType.easeInBack:
			return p * p * ((s + 1f) * p - s);
		case EaseType.easeOutBack:
			float q = p - 1f;
			return q * q * ((s + 1f) * q + s) + 1f;
		case EaseType.easeInOutBack:
			const float s2 = s * 1.525f;
			float u = p * 2f;
			if (u < 1f)
			{
				return u * u * ((s2 + 1f) * u - s2) / 2f;
			}
			u -= 2f;
			return (u * u * ((s2 + 1f) * u + s2) + 2f) / 2f;
		default:
			return p;
		}
	}

	static float OutBounce(float p)
	{
		const float n = 7.5625f;
		const float d = 2.75f;
		if (p < 1f / d)
		{
			return n * p * p;
		}
		if (p < 2f / d)
		{
			p -= 1.5f / d;
			return n * p * p + 0.75f;
		}
		if (p < 2.5f / d)
		{
			p -= 2.25f / d;
			return n * p * p + 0.9375f;
		}
		p -= 2.625f / d;
		return n * p * p + 0.984375f;
	}
}
