// Small replacement for iTween, written from the callers in src/.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animates an object's position, scale or rotation, or a plain value, over "time" seconds
/// (default 1) after "delay" seconds, along an "easetype" curve. Each animation is an iTween
/// component on the object. When it has started, it stops the older ones of the same kind there
/// (move, scale, rotate, shake, value). At the end the object is exactly at the target, the
/// component removes itself and "oncomplete" is sent to "oncompletetarget" (else the object),
/// with "oncompleteparams" when given. Positions are world positions unless "islocal" is true.
/// </summary>

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeOutCirc,
		linear,
		spring,
		easeInBack,
		easeOutBack,
		easeOutElastic,
	}

	Hashtable mArgs;
	string mKind;
	float mTime = 1f;
	float mDelay = 0f;
	float mElapsed = 0f;
	EaseType mEase = EaseType.easeOutExpo;
	bool mLocal = false;
	bool mStarted = false;
	bool mStopped = false;

	// Run when the delay is over: reads the start values and returns what sets the value for a
	// point in time (0 to 1).
	Func<Action<float>> mBegin;
	Action<float> mApply;

	/// <summary>
	/// Arguments for the calls below, from pairs of name and value.
	/// </summary>

	static public Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>
	/// Moves to "position" (or "x", "y", "z"), or along "path" (points; from where the object is
	/// unless "movetopath" is false).
	/// </summary>

	static public void MoveTo (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "move");
		tw.mBegin = tw.BeginMoveTo;
	}

	/// <summary>
	/// Moves by "amount" (or "x", "y", "z").
	/// </summary>

	static public void MoveAdd (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "move");
		tw.mBegin = delegate ()
		{
			Vector3 start = tw.position;
			Vector3 end = start + tw.Amount();
			return delegate (float t) { tw.position = start + (end - start) * tw.Ease(t); };
		};
	}

	/// <summary>
	/// Scales to "scale" (or "x", "y", "z").
	/// </summary>

	static public void ScaleTo (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "scale");
		tw.mBegin = delegate ()
		{
			Vector3 start = target.transform.localScale;
			Vector3 end = tw.Target("scale", start);
			return delegate (float t) { target.transform.localScale = start + (end - start) * tw.Ease(t); };
		};
	}

	static public void ScaleTo (GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	/// <summary>
	/// Sets the scale to "scale" (or "x", "y", "z") at once and scales back to the scale the
	/// object had.
	/// </summary>

	static public void ScaleFrom (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "scale");
		Vector3 end = target.transform.localScale;
		target.transform.localScale = tw.Target("scale", end);
		tw.mBegin = delegate ()
		{
			Vector3 start = target.transform.localScale;
			return delegate (float t) { target.transform.localScale = start + (end - start) * tw.Ease(t); };
		};
	}

	/// <summary>
	/// Turns to the angles "rotation" (or "x", "y", "z"), the short way round on each axis.
	/// </summary>

	static public void RotateTo (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "rotate");
		tw.mBegin = delegate ()
		{
			Vector3 start = tw.rotation.eulerAngles;
			Vector3 end = tw.Target("rotation", start);
			Vector3 turn = new Vector3(ShortAngle(end.x - start.x), ShortAngle(end.y - start.y), ShortAngle(end.z - start.z));
			return delegate (float t) { tw.rotation = Quaternion.Euler(start + turn * tw.Ease(t)); };
		};
	}

	/// <summary>
	/// Turns by the angles "amount" (or "x", "y", "z") about the object's own axes.
	/// </summary>

	static public void RotateAdd (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "rotate");
		tw.mBegin = delegate ()
		{
			Quaternion start = target.transform.localRotation;
			Vector3 amount = tw.Amount();
			return delegate (float t) { target.transform.localRotation = start * Quaternion.Euler(amount * tw.Ease(t)); };
		};
	}

	/// <summary>
	/// Shakes the position by up to "amount" (or "x", "y", "z") each way, less and less, and puts
	/// it back where it was.
	/// </summary>

	static public void ShakePosition (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "shake");
		tw.mBegin = delegate ()
		{
			Vector3 start = tw.position;
			Vector3 amount = tw.Amount();
			return delegate (float t) { tw.position = start + Shake(amount, t); };
		};
	}

	static public void ShakePosition (GameObject target, Vector3 amount, float time)
	{
		ShakePosition(target, Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// Shakes the scale by up to "amount" (or "x", "y", "z") each way and puts it back.
	/// </summary>

	static public void ShakeScale (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "shake");
		tw.mBegin = delegate ()
		{
			Vector3 start = target.transform.localScale;
			Vector3 amount = tw.Amount();
			return delegate (float t) { target.transform.localScale = start + Shake(amount, t); };
		};
	}

	/// <summary>
	/// Runs a value from "from" to "to" (float, Vector3, Vector2, Color or Rect) and sends it each
	/// frame as "onupdate" to "onupdatetarget" (else the object); the object itself is not changed.
	/// </summary>

	static public void ValueTo (GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "value");
		tw.mBegin = delegate ()
		{
			object from = tw.Arg("from");
			object to = tw.Arg("to");
			string method = tw.Arg("onupdate") as string;
			GameObject receiver = tw.Arg("onupdatetarget") as GameObject;
			if (receiver == null) receiver = target;
			return delegate (float t)
			{
				object value = Blend(from, to, tw.Ease(t));
				if (!string.IsNullOrEmpty(method) && value != null)
				{
					receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
				}
			};
		};
	}

	/// <summary>
	/// Stops every animation on the object where it stands, without oncomplete.
	/// </summary>

	static public void Stop (GameObject target)
	{
		foreach (iTween tw in target.GetComponents<iTween>()) tw.Halt();
	}

	static iTween Launch (GameObject target, Hashtable args, string kind)
	{
		iTween tw = target.AddComponent<iTween>();
		tw.mKind = kind;
		tw.mArgs = new Hashtable();
		foreach (DictionaryEntry e in args) tw.mArgs[e.Key.ToString().ToLowerInvariant()] = e.Value;

		if (tw.mArgs.Contains("time")) tw.mTime = ToFloat(tw.mArgs["time"]);
		if (tw.mArgs.Contains("delay")) tw.mDelay = ToFloat(tw.mArgs["delay"]);
		if (tw.mArgs.Contains("islocal")) tw.mLocal = (bool)tw.mArgs["islocal"];

		object ease = tw.Arg("easetype");
		if (ease is EaseType) tw.mEase = (EaseType)ease;
		else if (ease is string) tw.mEase = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true);
		return tw;
	}

	void Update ()
	{
		if (mStopped) return;
		float delta = Time.deltaTime;

		if (!mStarted)
		{
			mDelay -= delta;
			if (mDelay > 0f) return;
			delta = -mDelay;
			mStarted = true;

			foreach (iTween other in GetComponents<iTween>())
			{
				if (other != this && other.mStarted && other.mKind == mKind) other.Halt();
			}
			mApply = mBegin();
		}

		mElapsed += delta;
		bool done = (mTime <= 0f || mElapsed >= mTime);
		mApply(done ? 1f : mElapsed / mTime);
		if (done) Complete();
	}

	void Complete ()
	{
		Halt();
		string method = Arg("oncomplete") as string;
		if (string.IsNullOrEmpty(method)) return;

		GameObject receiver = Arg("oncompletetarget") as GameObject;
		if (receiver == null) receiver = gameObject;
		if (mArgs.Contains("oncompleteparams")) receiver.SendMessage(method, mArgs["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	void Halt ()
	{
		if (mStopped) return;
		mStopped = true;
		Destroy(this);
	}

	object Arg (string name)
	{
		return mArgs.Contains(name) ? mArgs[name] : null;
	}

	/// <summary>
	/// The target vector from the argument name (a vector or a transform) and "x", "y", "z";
	/// what is not given stays as in current.
	/// </summary>

	Vector3 Target (string name, Vector3 current)
	{
		Vector3 v = current;
		object arg = Arg(name);
		if (arg is Vector3) v = (Vector3)arg;
		else if (arg is Transform)
		{
			Transform t = (Transform)arg;
			if (name == "position") v = mLocal ? t.localPosition : t.position;
			else if (name == "scale") v = t.localScale;
			else v = (mLocal ? t.localRotation : t.rotation).eulerAngles;
		}
		if (mArgs.Contains("x")) v.x = ToFloat(mArgs["x"]);
		if (mArgs.Contains("y")) v.y = ToFloat(mArgs["y"]);
		if (mArgs.Contains("z")) v.z = ToFloat(mArgs["z"]);
		return v;
	}

	Vector3 Amount ()
	{
		return Target("amount", Vector3.zero);
	}

	Action<float> BeginMoveTo ()
	{
		Vector3 start = position;
		object path = Arg("path");

		if (path != null)
		{
			Vector3[] points;
			if (path is Transform[])
			{
				Transform[] ts = (Transform[])path;
				points = new Vector3[ts.Length];
				for (int i = 0; i < ts.Length; ++i) points[i] = mLocal ? ts[i].localPosition : ts[i].position;
			}
			else points = (Vector3[])path;

			bool fromHere = !mArgs.Contains("movetopath") || (bool)mArgs["movetopath"];
			if (fromHere)
			{
				Vector3[] all = new Vector3[points.Length + 1];
				all[0] = start;
				Array.Copy(points, 0, all, 1, points.Length);
				points = all;
			}
			return delegate (float t) { position = PathPoint(points, Ease(t)); };
		}

		Vector3 end = Target("position", start);
		return delegate (float t) { position = start + (end - start) * Ease(t); };
	}

	Vector3 position
	{
		get { return mLocal ? transform.localPosition : transform.position; }
		set { if (mLocal) transform.localPosition = value; else transform.position = value; }
	}

	Quaternion rotation
	{
		get { return mLocal ? transform.localRotation : transform.rotation; }
		set { if (mLocal) transform.localRotation = value; else transform.rotation = value; }
	}

	/// <summary>
	/// The point at share t of the way along the straight pieces between the points.
	/// </summary>

	static Vector3 PathPoint (Vector3[] points, float t)
	{
		if (points.Length == 1) return points[0];
		float total = 0f;
		for (int i = 0; i + 1 < points.Length; ++i) total += Vector3.Distance(points[i], points[i + 1]);
		if (total <= 0f) return points[points.Length - 1];

		float left = t * total;
		for (int i = 0; i + 1 < points.Length; ++i)
		{
			float length = Vector3.Distance(points[i], points[i + 1]);
			if (left <= length || i + 2 == points.Length)
			{
				float share = (length > 0f) ? left / length : 1f;
				return points[i] + (points[i + 1] - points[i]) * share;
			}
			left -= length;
		}
		return points[points.Length - 1];
	}

	static Vector3 Shake (Vector3 amount, float t)
	{
		if (t >= 1f) return Vector3.zero;
		float left = 1f - t;
		return new Vector3(
			UnityEngine.Random.Range(-amount.x, amount.x) * left,
			UnityEngine.Random.Range(-amount.y, amount.y) * left,
			UnityEngine.Random.Range(-amount.z, amount.z) * left);
	}

	static float ShortAngle (float a)
	{
		a = a % 360f;
		if (a > 180f) a -= 360f;
		if (a < -180f) a += 360f;
		return a;
	}

	static object Blend (object from, object to, float t)
	{
		if (from is Rect && to is Rect)
		{
			Rect a = (Rect)from;
			Rect b = (Rect)to;
			return new Rect(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.width, b.width, t), Lerp(a.height, b.height, t));
		}
		if (from is Vector3 && to is Vector3)
		{
			Vector3 a = (Vector3)from;
			return a + ((Vector3)to - a) * t;
		}
		if (from is Vector2 && to is Vector2)
		{
			Vector2 a = (Vector2)from;
			return a + ((Vector2)to - a) * t;
		}
		if (from is Color && to is Color)
		{
			Color a = (Color)from;
			Color b = (Color)to;
			return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
		}
		if (from != null && to != null) return Lerp(ToFloat(from), ToFloat(to), t);
		return null;
	}

	static float Lerp (float a, float b, float t)
	{
		return a + (b - a) * t;
	}

	static float ToFloat (object value)
	{
		return Convert.ToSingle(value);
	}

	/// <summary>
	/// The share of the way covered at time share t (0 to 1) along this animation's curve.
	/// </summary>

	float Ease (float t)
	{
		if (t >= 1f) return 1f;
		if (t <= 0f) return 0f;
		const double c1 = 1.70158;
		const double c3 = c1 + 1.0;
		double x = t;

		switch (mEase)
		{
			case EaseType.easeInCubic: return (float)(x * x * x);
			case EaseType.easeOutCubic: return (float)(1.0 - Math.Pow(1.0 - x, 3.0));
			case EaseType.easeInOutCubic: return (float)(x < 0.5 ? 4.0 * x * x * x : 1.0 - Math.Pow(-2.0 * x + 2.0, 3.0) / 2.0);
			case EaseType.easeInExpo: return (float)Math.Pow(2.0, 10.0 * x - 10.0);
			case EaseType.easeOutExpo: return (float)(1.0 - Math.Pow(2.0, -10.0 * x));
			case EaseType.easeInOutExpo: return (float)(x < 0.5 ? Math.Pow(2.0, 20.0 * x - 10.0) / 2.0 : (2.0 - Math.Pow(2.0, -20.0 * x + 10.0)) / 2.0);
			case EaseType.easeOutCirc: return (float)Math.Sqrt(1.0 - (x - 1.0) * (x - 1.0));
			case EaseType.easeInBack: return (float)(c3 * x * x * x - c1 * x * x);
			case EaseType.easeOutBack: return (float)(1.0 + c3 * Math.Pow(x - 1.0, 3.0) + c1 * Math.Pow(x - 1.0, 2.0));
			case EaseType.easeOutElastic: return (float)(Math.Pow(2.0, -10.0 * x) * Math.Sin((x * 10.0 - 0.75) * (2.0 * Math.PI / 3.0)) + 1.0);
			case EaseType.spring: return (float)(1.0 - Math.Cos(x * 4.5 * Math.PI) * (1.0 - x) * (1.0 - x));
			default: return t;
		}
	}
}
