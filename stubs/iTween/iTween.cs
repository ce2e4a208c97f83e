// Stand-in for the iTween tweening library: shakes and scales run over time on an iTween component added to the target.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only none is defined; iTween also has loop and pingPong.
	/// </summary>
	public enum LoopType
	{
		none
	}

	private enum Kind
	{
		ShakePosition,
		ShakeRotation,
		ScaleTo
	}

	private Kind _kind;
	private Vector3 _amount;
	private float _time;
	private float _delay;
	private Vector3 _origin;
	private bool _running;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ShakePosition, args);
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ShakeRotation, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.ScaleTo, Hash("scale", scale, "time", time));
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		foreach (iTween old in target.GetComponentsInChildren<iTween>(true))
		{
			if (old.gameObject == target && old._kind == kind)
				old.Stop();
		}
		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		// Only the amount or scale, time and delay keys are read; keys iTween honours, such as
		// easetype, islocal, looptype or oncomplete, are ignored.
		tween._amount = (Vector3)(args[kind == Kind.ScaleTo ? "scale" : "amount"] ?? Vector3.zero);
		tween._time = args["time"] == null ? 1f : System.Convert.ToSingle(args["time"]);
		tween._delay = args["delay"] == null ? 0f : System.Convert.ToSingle(args["delay"]);
		tween.StartCoroutine(tween.Run());
	}

	private IEnumerator Run()
	{
		if (_delay > 0f)
			yield return new WaitForSeconds(_delay);
		_running = true;
		_origin = Current();
		for (float elapsed = 0f; elapsed < _time; elapsed += Time.deltaTime)
		{
			Apply(_origin, elapsed / _time);
			yield return null;
		}
		Apply(_origin, 1f);
		Stop();
	}

	private Vector3 Current()
	{
		switch (_kind)
		{
			case Kind.ShakePosition:
				return transform.position;
			case Kind.ShakeRotation:
				return transform.eulerAngles;
			default:
				return transform.localScale;
		}
	}

	private void Apply(Vector3 from, float percentage)
	{
		if (_kind == Kind.ScaleTo)
		{
			// The scale changes linearly, where iTween's default ease is easeOutExpo.
			transform.localScale = Vector3.Lerp(from, _amount, percentage);
			return;
		}
		Vector3 offset = Vector3.zero;
		if (percentage < 1f)
		{
			float strength = 1f - percentage;
			offset = new Vector3(_amount.x * Random.Range(-1f, 1f), _amount.y * Random.Range(-1f, 1f), _amount.z * Random.Range(-1f, 1f)) * strength;
		}
		if (_kind == Kind.ShakePosition)
			transform.position = from + offset;
		else
			transform.eulerAngles = from + offset;
	}

	private void Stop()
	{
		if (_running && _kind != Kind.ScaleTo)
			Apply(_origin, 1f);
		_running = false;
		StopAllCoroutines();
		Destroy(this);
	}
}
