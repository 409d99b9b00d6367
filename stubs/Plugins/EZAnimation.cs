// Stand-in for EZGUI's animations: EZAnimation (easing functions, delegates), AnimatePosition/Rotation/Scale, PunchScale, ShakeRotation, run each frame by EZAnimator; EZTransition.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EZAnimation
{
	/// <summary>
	/// Only To and FromTo exist here; EZGUI's ANIM_MODE also has By, which moves relative to the
	/// current value.
	/// </summary>
	public enum ANIM_MODE { To, FromTo }
	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);
	protected GameObject subject;
	protected float duration, delay;
	float elapsed;
	bool started;
	CompletionDelegate startDel, endDel;
	public static float linear(float t, float b, float c, float d) { return c * t / d + b; }
	public static float expIn(float t, float b, float c, float d) { return c * (float)Math.Pow(2, 10 * (t / d - 1)) + b; }
	public static float expOut(float t, float b, float c, float d) { return c * (1f - (float)Math.Pow(2, -10 * t / d)) + b; }
	public static float spring(float t, float b, float c, float d)
	{
		float p = t / d;
		return c * (1f - (float)(Math.Cos(p * Math.PI * 4.5) * Math.Exp(-6 * p))) + b;
	}
	protected EZAnimation Run(GameObject sub, float dur, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		subject = sub;
		duration = dur;
		this.delay = delay;
		this.startDel = startDel;
		this.endDel = endDel;
		EZAnimator.instance.anims.Add(this);
		return this;
	}
	internal bool Step(float dt)
	{
		if (subject == null) return false;
		elapsed += dt;
		if (elapsed < delay) return true;
		if (!started)
		{
			started = true;
			Begin();
			if (startDel != null) startDel(this);
		}
		float t = elapsed - delay;
		if (t < duration) { Apply(t); return true; }
		End();
		if (endDel != null) endDel(this);
		return false;
	}
	protected virtual void Begin() { }
	protected virtual void Apply(float t) { }
	protected virtual void End() { }
}

public abstract class AnimateVector : EZAnimation
{
	bool fromTo;
	Vector3 from, to;
	Interpolator interp;
	protected abstract Vector3 Value { get; set; }
	protected EZAnimation Set(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		fromTo = mode == ANIM_MODE.FromTo;
		from = begin;
		to = dest;
		this.interp = interp;
		return Run(sub, dur, delay, startDel, endDel);
	}
	protected override void Begin()
	{
		if (fromTo) Value = from;
		else from = Value;
	}
	protected override void Apply(float t)
	{
		Value = new Vector3(interp(t, from.x, to.x - from.x, duration), interp(t, from.y, to.y - from.y, duration), interp(t, from.z, to.z - from.z, duration));
	}
	protected override void End() { Value = to; }
}

public class AnimatePosition : AnimateVector
{
	protected override Vector3 Value { get { return subject.transform.localPosition; } set { subject.transform.localPosition = value; } }
	public static EZAnimation Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return new AnimatePosition().Set(sub, mode, Vector3.zero, dest, interp, dur, delay, startDel, endDel);
	}
	public static EZAnimation Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return new AnimatePosition().Set(sub, mode, begin, dest, interp, dur, delay, startDel, endDel);
	}
}

public class AnimateRotation : AnimateVector
{
	protected override Vector3 Value { get { return subject.transform.localEulerAngles; } set { subject.transform.localEulerAngles = value; } }
	public static EZAnimation Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return new AnimateRotation().Set(sub, mode, Vector3.zero, dest, interp, dur, delay, startDel, endDel);
	}
	public static EZAnimation Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return new AnimateRotation().Set(sub, mode, begin, dest, interp, dur, delay, startDel, endDel);
	}
}

public class AnimateScale : AnimateVector
{
	protected override Vector3 Value { get { return subject.transform.localScale; } set { subject.transform.localScale = value; } }
	public static EZAnimation Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return new AnimateScale().Set(sub, mode, Vector3.zero, dest, interp, dur, delay, startDel, endDel);
	}
	public static EZAnimation Do(GameObject sub, ANIM_MODE mode, Vector3 begin, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return new AnimateScale().Set(sub, mode, begin, dest, interp, dur, delay, startDel, endDel);
	}
}

// Scale goes out by the magnitude and back to where it was.
public class PunchScale : EZAnimation
{
	Vector3 magnitude, orig;
	public static EZAnimation Do(GameObject sub, Vector3 mag, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate endDel = null)
	{
		return new PunchScale { magnitude = mag }.Run(sub, dur, delay, startDel, endDel);
	}
	protected override void Begin() { orig = subject.transform.localScale; }
	protected override void Apply(float t) { subject.transform.localScale = orig + magnitude * (float)Math.Sin(Math.PI * t / duration); }
	protected override void End() { subject.transform.localScale = orig; }
}

// Rotation swings back and forth by the magnitude, fading out over one second, then returns to where it was.
public class ShakeRotation : EZAnimation
{
	Vector3 magnitude, orig;
	float oscillations;
	public static EZAnimation Do(GameObject sub, Vector3 mag, float oscillations)
	{
		// The duration is fixed at one second, with no delay and no start or end delegates;
		// EZGUI's ShakeRotation.Do takes the duration as an argument.
		return new ShakeRotation { magnitude = mag, oscillations = oscillations }.Run(sub, 1f, 0f, null, null);
	}
	protected override void Begin() { orig = subject.transform.localEulerAngles; }
	protected override void Apply(float t)
	{
		float p = t / duration;
		subject.transform.localEulerAngles = orig + magnitude * ((float)Math.Sin(p * oscillations * 2 * Math.PI) * (1f - p));
	}
	protected override void End() { subject.transform.localEulerAngles = orig; }
}

public class EZAnimator : MonoBehaviour
{
	static EZAnimator inst;
	internal List<EZAnimation> anims = new List<EZAnimation>();
	public static EZAnimator instance
	{
		get
		{
			if (inst == null)
			{
				GameObject go = new GameObject("EZAnimator");
				DontDestroyOnLoad(go);
				inst = go.AddComponent<EZAnimator>();
			}
			return inst;
		}
	}
	public void StopAnimation(EZAnimation anim) { anims.Remove(anim); }
	void Update()
	{
		foreach (EZAnimation a in anims.ToArray())
			if (anims.Contains(a) && !a.Step(Time.deltaTime)) anims.Remove(a);
	}
}

/// <summary>
/// Holds only a name and a flag here; EZGUI's EZTransition also carries the animations a control
/// runs when it changes state, and nothing in this stub runs them.
/// </summary>
[Serializable]
public class EZTransition
{
	public bool initialized;
	public string name;
}
