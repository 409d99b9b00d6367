// Tweens of an object's local position, rotation (euler angles) and scale over frames, with easing and start, update and end callbacks.
using UnityEngine;
using System.Collections.Generic;

public enum TransType { linear, easeOutQuint, easeOutBounce }

public delegate void TransDel(Trans _trans);

public class EasingFunction
{
	TransType m_type;

	public EasingFunction(TransType _type)
	{
		m_type = _type;
	}

	public static implicit operator EasingFunction(TransType _type)
	{
		return new EasingFunction(_type);
	}

	// 0..1 -> 0..1
	public float get(float t)
	{
		// Linear and any other type return t unchanged. easeOutQuint is (t-1)^5+1, so t = 0.5
		// gives 0.96875 and most of the move happens early.
		switch (m_type)
		{
		case TransType.easeOutQuint:
			t -= 1f;
			return t * t * t * t * t + 1f;
		// Four parabolas meet 1 at each boundary and dip to 0.75, 0.9375 and 0.984375 between
		// them: t = 0.5 gives 0.765625, and t = 1 gives 1.
		case TransType.easeOutBounce:
			if (t < 1f / 2.75f)
				return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
		return t;
	}
}

/// <summary>
/// One tween of one kind on one object. TransAni returns the object's running Trans of that kind,
/// so set restarts that tween rather than adding another.
/// </summary>
public class Trans
{
	public enum Kind { Position, Rotate, Scale }

	GameObject m_obj;
	Kind m_kind;
	Vector3 m_vFrom, m_vTo;
	float m_fTime, m_fDelay, m_fElapsed;
	bool m_bStart;
	EasingFunction m_ease;
	TransDel m_startDel, m_updateDel, m_endDel;

	public Trans(GameObject _obj, Kind _kind)
	{
		m_obj = _obj;
		m_kind = _kind;
	}

	public GameObject Obj { get { return m_obj; } }
	public Kind kind { get { return m_kind; } }

	public void set(Vector3 _to, float _time)
	{
		set(_to, _time, 0f, null, null, null, null);
	}

	public void set(Vector3 _to, float _time, TransDel _endDel)
	{
		set(_to, _time, 0f, null, null, null, _endDel);
	}

	public void set(Vector3 _to, float _time, EasingFunction _ease)
	{
		set(_to, _time, 0f, _ease, null, null, null);
	}

	// restarts this tween (replacing a running one of the same kind on the object)
	public void set(Vector3 _to, float _time, float _delay, EasingFunction _ease, TransDel _startDel, TransDel _updateDel, TransDel _endDel)
	{
		// The start value is not read here but on the first update after the delay, so a delayed
		// tween starts from wherever the object is at that moment.
		m_vTo = _to;
		m_fTime = _time;
		m_fDelay = _delay;
		m_fElapsed = 0f;
		m_bStart = false;
		m_ease = _ease;
		m_startDel = _startDel;
		m_updateDel = _updateDel;
		m_endDel = _endDel;
		TransAni.add(this);
	}

	// true when finished
	public bool update(float _dt)
	{
		if (m_fDelay > 0f)
		{
			m_fDelay -= _dt;
			if (m_fDelay > 0f)
				return false;
		}
		if (!m_bStart)
		{
			m_bStart = true;
			m_vFrom = getValue();
			// Each axis turns the short way. From y 350 to 10, shortAngle(-340) is 20, so from
			// becomes -10 and the tween turns 20 degrees, not 340.
			if (m_kind == Kind.Rotate)
				m_vFrom = m_vTo - new Vector3(shortAngle(m_vTo.x - m_vFrom.x), shortAngle(m_vTo.y - m_vFrom.y), shortAngle(m_vTo.z - m_vFrom.z));
			if (m_startDel != null)
				m_startDel(this);
		}
		m_fElapsed += _dt;
		// A time of zero or less finishes on the first update. The last frame sets the target
		// exactly, without the easing's rounding.
		float t = (m_fTime > 0f) ? Mathf.Clamp01(m_fElapsed / m_fTime) : 1f;
		float e = (m_ease != null) ? m_ease.get(t) : t;
		setValue((t >= 1f) ? m_vTo : m_vFrom + (m_vTo - m_vFrom) * e);
		if (m_updateDel != null)
			m_updateDel(this);
		return t >= 1f;
	}

	public void end()
	{
		if (m_endDel != null)
			m_endDel(this);
	}

	/// <summary>
	/// C# % keeps the sign of the angle, so the result lies in -180..180.
	/// </summary>
	static float shortAngle(float _angle)
	{
		_angle %= 360f;
		if (_angle > 180f) _angle -= 360f;
		else if (_angle < -180f) _angle += 360f;
		return _angle;
	}

	Vector3 getValue()
	{
		Transform tr = m_obj.transform;
		switch (m_kind)
		{
		case Kind.Rotate: return tr.localEulerAngles;
		case Kind.Scale: return tr.localScale;
		}
		return tr.localPosition;
	}

	void setValue(Vector3 _v)
	{
		Transform tr = m_obj.transform;
		switch (m_kind)
		{
		case Kind.Rotate: tr.localEulerAngles = _v; break;
		case Kind.Scale: tr.localScale = _v; break;
		default: tr.localPosition = _v; break;
		}
	}
}

// runs the tweens of the object it sits on, one per kind
public class TransAni : MonoBehaviour
{
	List<Trans> m_list = new List<Trans>();

	public static Trans position(GameObject _obj) { return get(_obj, Trans.Kind.Position); }
	public static Trans Rotate(GameObject _obj) { return get(_obj, Trans.Kind.Rotate); }
	public static Trans Scale(GameObject _obj) { return get(_obj, Trans.Kind.Scale); }

	public static void DeleteTrans(GameObject _obj)
	{
		TransAni ani = _obj.GetComponent<TransAni>();
		if (ani != null)
			ani.m_list.Clear();
	}

	static TransAni getAni(GameObject _obj)
	{
		TransAni ani = _obj.GetComponent<TransAni>();
		if (ani == null)
			ani = _obj.AddComponent<TransAni>();
		return ani;
	}

	static Trans get(GameObject _obj, Trans.Kind _kind)
	{
		Trans tr = getAni(_obj).m_list.Find(x => x.kind == _kind);
		// A new Trans is not listed until set adds it, so a get without a set runs nothing.
		return (tr != null) ? tr : new Trans(_obj, _kind);
	}

	public static void add(Trans _tr)
	{
		TransAni ani = getAni(_tr.Obj);
		if (!ani.m_list.Contains(_tr))
			ani.m_list.Add(_tr);
	}

	void Update()
	{
		// The list is copied because callbacks may add or remove tweens during the loop. Contains
		// skips any tween removed this frame, and new ones first run next frame.
		Trans[] arr = m_list.ToArray();
		for (int i = 0; i < arr.Length; i++)
		{
			if (!m_list.Contains(arr[i]))
				continue;
			if (arr[i].update(Time.deltaTime))
			{
				// The tween is removed before end is called, so an end delegate can call set again
				// and put the same Trans back.
				m_list.Remove(arr[i]);
				arr[i].end();
			}
		}
	}
}
