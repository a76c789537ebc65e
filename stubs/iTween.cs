// Stand-in for the iTween library: moves, scales, shakes an object or sends a value over the frames
// that follow, then calls back by method name. Eases linearly. Written from the game's callers.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	enum Kind
	{
		Move, Value, Scale, Shake
	}

	Kind kind;
	Hashtable args;
	float elapsed;
	bool begun;
	bool local;
	Vector3 from;
	Vector3 to;

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);

	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);

	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale);

	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, Kind.Shake);

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.local = args.Contains("islocal") && (bool)args["islocal"];
	}

	float Number(string key, float otherwise) => args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;

	Vector3 current => local ? transform.localPosition : transform.position;

	void Begin()
	{
		switch(kind)
		{
			case Kind.Move:
				from = current;
				// Only a position vector or a Transform target is read; iTween's MoveTo also
				// accepts separate x, y and z values and a path, which this stub ignores.
				object position = args["position"];
				to = position is Transform t ? (local ? t.localPosition : t.position) : (Vector3)position;
				break;
			case Kind.Scale:
				from = transform.localScale;
				to = (Vector3)args["scale"];
				break;
			case Kind.Value:
				from = new Vector3(Number("from", 0f), 0f, 0f);
				to = new Vector3(Number("to", 0f), 0f, 0f);
				break;
			case Kind.Shake:
				from = transform.position;
				to = (Vector3)args["amount"];
				break;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float delay = Number("delay", 0f);
		if(elapsed <= delay)
			return;
		if(!begun)
		{
			begun = true;
			Begin();
			Callback("onstart");
		}
		float duration = Number("time", 1f);
		float t = duration > 0f ? Mathf.Lerp(0f, 1f, (elapsed - delay) / duration) : 1f;
		Vector3 value = from + (to - from) * t;
		switch(kind)
		{
			case Kind.Move:
				if(local)
					transform.localPosition = value;
				else
					transform.position = value;
				break;
			case Kind.Scale:
				transform.localScale = value;
				break;
			case Kind.Value:
				(args["onupdatetarget"] as GameObject ?? gameObject).SendMessage((string)args["onupdate"], value.x);
				break;
			case Kind.Shake:
				float left = 1f - t;
				transform.position = from + new Vector3(Shake(to.x) * left, Shake(to.y) * left, Shake(to.z) * left);
				break;
		}
		if(t >= 1f)
		{
			Destroy(this);
			Callback("oncomplete");
		}
	}

	static float Shake(float amount) => UnityEngine.Random.Range(-amount, amount);

	void Callback(string key)
	{
		if(args.Contains(key))
			(args[key + "target"] as GameObject ?? gameObject).SendMessage((string)args[key]);
	}
}
