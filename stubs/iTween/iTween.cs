// Stand-in for the iTween animation library: each tween is a component on its target that animates
// it over its time, leaves it at its end state and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { RotateTo, PunchScale, ShakeRotation, ScaleFrom }

	Kind kind;
	Vector3 amount, start;
	float duration, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static int Count(GameObject target)
	{
		return target.GetComponents<iTween>().Length;
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		// Only rotation and time are read; iTween's other keys, such as delay and easetype, have
		// no effect here.
		Launch(target, Kind.RotateTo, (Vector3)args["rotation"], Convert.ToSingle(args["time"]), target.transform.eulerAngles);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.PunchScale, amount, time, target.transform.localScale);
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakeRotation, amount, time, target.transform.eulerAngles);
	}

	public static void ScaleFrom(GameObject target, Vector3 from, float time)
	{
		Vector3 end = target.transform.localScale;
		target.transform.localScale = from;
		Launch(target, Kind.ScaleFrom, end, time, from);
	}

	static void Launch(GameObject target, Kind kind, Vector3 amount, float time, Vector3 start)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.amount = amount;
		tween.duration = time;
		tween.start = start;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		// Progress is linear in time, while iTween eases by default (easeOutExpo), so only the end
		// states match.
		float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
		switch (kind)
		{
			case Kind.RotateTo:
				float delta = Mathf.Repeat(amount.z - start.z + 180f, 360f) - 180f;
				transform.eulerAngles = new Vector3(0, 0, start.z + delta * t);
				break;
			case Kind.PunchScale:
				transform.localScale = start + amount * (Mathf.Sin(t * Mathf.PI * 3f) * (1f - t));
				break;
			case Kind.ShakeRotation:
				transform.eulerAngles = new Vector3(0, 0, start.z + amount.z * UnityEngine.Random.Range(-1f, 1f) * (1f - t));
				break;
			case Kind.ScaleFrom:
				transform.localScale = start + (amount - start) * t;
				break;
		}
		if (t >= 1f) Destroy(this);
	}
}
