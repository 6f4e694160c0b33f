// Stand-in for the iTween plug-in: linear move, value and camera-fade tweens, each an iTween
// component on the tweened object, advanced by its Update with Time.deltaTime.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only linear easing exists here, and any easetype argument is ignored; the real iTween offers
	/// many easing curves and defaults to easeOutExpo.
	/// </summary>
	public enum EaseType { linear }

	const string FadeName = "iTween Camera Fade";

	string kind;
	Hashtable args;
	Vector3[] route;
	float from, to, time, delay, elapsed;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3[] points = args.Contains("path") ? (Vector3[]) args["path"] : new Vector3[] { (Vector3) args["position"] };
		iTween tween = Launch(target, "move", args);
		tween.route = new Vector3[points.Length + 1];
		tween.route[0] = target.transform.position;
		points.CopyTo(tween.route, 1);
		if (args.Contains("speed")) tween.time = Length(tween.route, tween.route.Length) / (float) args["speed"];
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Hashtable args = new Hashtable();
		args["position"] = position;
		args["time"] = time;
		MoveTo(target, args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, "value", args);
		tween.from = (float) args["from"];
		tween.to = (float) args["to"];
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) DestroyImmediate(tween);
	}

	public static GameObject CameraFadeAdd()
	{
		GameObject fade = GameObject.Find(FadeName);
		if (fade == null) {
			fade = new GameObject(FadeName);
			fade.AddComponent<MeshRenderer>().material.color = new Color(0, 0, 0, 0);
		}
		return fade;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		GameObject fade = CameraFadeAdd();
		iTween tween = Launch(fade, "fade", args);
		tween.from = fade.renderer.material.color.a;
		tween.to = (float) args["amount"];
	}

	public static void CameraFadeFrom(float amount, float time)
	{
		CameraFadeAdd().renderer.material.color = new Color(0, 0, 0, amount);
		Hashtable args = new Hashtable();
		args["amount"] = 0f;
		args["time"] = time;
		CameraFadeTo(args);
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) if (name.Equals(tween.args["name"])) DestroyImmediate(tween);
	}

	static iTween Launch(GameObject target, string kind, Hashtable args)
	{
		if (kind != "value")
			foreach (iTween running in target.GetComponents<iTween>())
				if (running.kind == kind) DestroyImmediate(running);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = args.Contains("time") ? (float) args["time"] : 1f;
		tween.delay = args.Contains("delay") ? (float) args["delay"] : 0f;
		return tween;
	}

	static float Length(Vector3[] points, int count)
	{
		float length = 0;
		for (int i = 1; i < count; i++) length += Vector3.Distance(points[i - 1], points[i]);
		return length;
	}

	/// <summary>
	/// The position is spread by distance along straight segments through the points; the real
	/// iTween moves through path points along a smooth curve.
	/// </summary>
	Vector3 PointAt(float part)
	{
		float left = part * Length(route, route.Length);
		for (int i = 1; i < route.Length; i++) {
			float span = Vector3.Distance(route[i - 1], route[i]);
			if (left <= span && span > 0) return route[i - 1] + (route[i] - route[i - 1]) * (left / span);
			left -= span;
		}
		return route[route.Length - 1];
	}

	void Callback(string key, object value)
	{
		if (!args.Contains(key)) return;
		GameObject target = (args[key + "target"] as GameObject) ?? gameObject;
		target.SendMessage((string) args[key], value ?? args[key + "params"]);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float part = time > 0 ? Mathf.Min((elapsed - delay) / time, 1) : 1;
		float value = from + (to - from) * part;
		if (kind == "move") {
			transform.position = PointAt(part);
		} else if (kind == "fade") {
			renderer.material.color = new Color(0, 0, 0, value);
		} else {
			Callback("onupdate", value);
		}
		if (part >= 1) {
			DestroyImmediate(this);
			Callback("oncomplete", null);
		}
	}
}
