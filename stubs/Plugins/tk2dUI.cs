// Stand-in for 2D Toolkit (tk2d) UI: UI items with their touch events (fired by the host's SimulateTap), the UI manager, toggle button, progress bar, scrollable area, tween item.
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
}

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;
	public bool InputEnabled = true;
	public event Action OnInputUpdate;
	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType(typeof(tk2dUIManager)) as tk2dUIManager;
			if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return instance;
		}
	}
	void Update()
	{
		if (InputEnabled && OnInputUpdate != null) OnInputUpdate();
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public bool registerPressFromChildren;
	public event Action OnDown, OnUp, OnClick, OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;
	/// <summary>
	/// The touch is always the mouse position here; tk2d gives the touch that is over the item.
	/// </summary>
	public tk2dUITouch Touch { get { return new tk2dUITouch { position = Input.mousePosition }; } }
	public void InternalSetIsChildOfAnotherUIItem(bool state) { }
	public void SimulateTap()
	{
		if (!tk2dUIManager.Instance.InputEnabled) return;
		if (OnDown != null) OnDown();
		if (OnDownUIItem != null) OnDownUIItem(this);
		if (OnRelease != null) OnRelease();
		if (OnReleaseUIItem != null) OnReleaseUIItem(this);
		if (OnUp != null) OnUp();
		if (OnUpUIItem != null) OnUpUIItem(this);
		TutoOnClick();
	}
	public void TutoOnClick()
	{
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
	}
}

public class tk2dUIToggleButton : MonoBehaviour
{
	public tk2dUIItem uiItem;
	bool isOn;
	public event Action<tk2dUIToggleButton> OnToggle;
	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			if (OnToggle != null) OnToggle(this);
		}
	}
	// the toggle's item is the one on its own object unless the view names another
	void OnEnable() { if (uiItem == null) uiItem = GetComponent<tk2dUIItem>(); if (uiItem != null) uiItem.OnClick += ButtonToggle; }
	void OnDisable() { if (uiItem != null) uiItem.OnClick -= ButtonToggle; }
	void ButtonToggle() { IsOn = !IsOn; }
}

public class tk2dUIProgressBar : MonoBehaviour
{
	float value;
	public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }
	public Axes scrollAxes = Axes.XAxis;
	public GameObject contentContainer;
	public float ContentLength, VisibleAreaLength;
	float value;
	public event Action<tk2dUIScrollableArea> OnScroll;
	public float Value
	{
		get { return value; }
		set
		{
			value = Mathf.Clamp01(value);
			if (this.value == value) return;
			this.value = value;
			// the content moves along the axis by the part of it scrolled past: left along x, up along y
			if (contentContainer != null)
			{
				float offset = value * (ContentLength - VisibleAreaLength);
				Vector3 pos = contentContainer.transform.localPosition;
				if (scrollAxes == Axes.XAxis) pos.x = -offset;
				else pos.y = offset;
				contentContainer.transform.localPosition = pos;
			}
			if (OnScroll != null) OnScroll(this);
		}
	}
	public void BackgroundOverUpdate() { }
}

public class tk2dUITweenItem : MonoBehaviour { }
