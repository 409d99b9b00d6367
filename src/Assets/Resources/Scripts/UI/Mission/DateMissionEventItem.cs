using UnityEngine;

public class DateMissionEventItem : MonoBehaviour {

	public tk2dUIItem btnItem;

	// Use this for initialization
	void Start () {
		btnItem.OnClick += TouchBannerEvent;
	}
	
	// Update is called once per frame
	void Update () {

	}

	void TouchBannerEvent()
	{
		Debug.Log ("TouchBannerEvent == CALL");
		UIManager.instance.newUIMenu (UI_Type.MenuUI, UI_InfoType.CashBuy_Shop, SoundIndex.menu_button_1);
	}
}
