// Stand-in for iTween: MoveTo and RotateTo tween the target's transform over frames (the tween is a component on the target, removed at the end).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo }
	bool rotate, isLocal;
	Vector3 from, to;
	float time, elapsed;
	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		// Only position, time and islocal are read; iTween's delay, easetype and oncomplete are
		// ignored here, and position must be a Vector3.
		Launch(target, false, local, (Vector3)args["position"], args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f);
	}
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Launch(target, true, false, rotation, time); }
	// A new tween replaces a running one of the same kind on the target; the only ease type is easeOutExpo.
	static void Launch(GameObject target, bool rotate, bool isLocal, Vector3 to, float time)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.rotate == rotate) { old.enabled = false; Destroy(old); }
		iTween tw = target.AddComponent<iTween>();
		tw.rotate = rotate;
		tw.isLocal = isLocal;
		Vector3 from = tw.from = tw.Value;
		tw.to = rotate ? from + new Vector3(Turn(to.x - from.x), Turn(to.y - from.y), Turn(to.z - from.z)) : to;
		tw.time = time;
	}
	static float Turn(float d) { return ((d % 360f) + 540f) % 360f - 180f; }
	Vector3 Value
	{
		get { return rotate ? transform.eulerAngles : isLocal ? transform.localPosition : transform.position; }
		set { if (rotate) transform.eulerAngles = value; else if (isLocal) transform.localPosition = value; else transform.position = value; }
	}
	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < time)
		{
			float k = 1f - (float)Math.Pow(2, -10 * elapsed / time);
			Value = from + (to - from) * k;
			return;
		}
		Value = to;
		enabled = false;
		Destroy(this);
	}
}
