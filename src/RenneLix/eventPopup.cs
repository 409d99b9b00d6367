/*
 * Lists event banners from GameData.bannerData in a scrolling popup with a back button and a
 * locale-dependent external page. BringIn instantiates one item per banner, stacks them downward
 * and sizes the scroll content, and the items report presses through TouchListItem. While the
 * scroll area is pressed, TouchMove runs on every input update. Once the pointer drifts 20 pixels
 * vertically, it cancels the pressed item's touch so a drag is not taken as a tap.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventPopup : UIBase {
	
	public tk2dUIItem backBtn;
	public tk2dUIItem cafeBtn;
	
	public GameObject listObj;
	public tk2dUIScrollableArea scrollArea;
	public tk2dUIItem scrollAreaBtn;
	public Object listItem;
	
	
	
	private EventListItem m_selectEventListItem;
	
	List<EventListItem> scrollList= new List<EventListItem>();
	
	float itemHei = 200f;
	
	bool bScrollMove = false;
	bool bTouchPress = false;

	Vector3 touchStartPos;
	
	void Start(){
		backBtn.OnClick += backBtnUI;
		cafeBtn.OnClick += TouchCafemove;
		
		scrollAreaBtn.OnDown += TouchListDown;
		scrollAreaBtn.OnRelease += TouchListRelease;
	}

	public override void BringIn(){
		base.BringIn();
		
		UIManager.instance.hide_BotBtn(true);
		
		if(GameData.bannerData.Count>0){
			int cnt = 0;
			
			foreach(KeyValuePair<string,string> item in GameData.bannerData){
				GameObject obj = Instantiate(listItem) as GameObject;
				EventListItem eventItem = obj.GetComponent<EventListItem>();
				
				eventItem.set_Data(item.Key, item.Value, TouchListItem);
				
				scrollList.Add(eventItem);
				
				obj.transform.parent = listObj.transform;
				obj.transform.localPosition = get_Pos(cnt++);
			}
			
			scrollArea.ContentLength = itemHei * cnt;
		}
	}
	
	/// <summary>
	/// Rows are centred half a row below the top and one row apart: with itemHei 200, index 0 sits
	/// at y -100 and index 2 at y -500.
	/// </summary>
	Vector3 get_Pos(int cnt){
		return new Vector3(0,-itemHei/2 - itemHei * cnt, -1);
	}
	
	void backBtnUI(){
		UIManager.instance.hide_BotBtn(false, false);
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
	}
	
	void TouchCafemove(){
		if(GameData.LocaleCode == LOCALCODE.KR){
			NativeBinding.StartWebView(TextData.CafeURL ,Screen.width , Screen.height, "btn_close",80,80,false);
		}else if(GameData.LocaleCode == LOCALCODE.GALDAVIA){
			PelvoNoManager.instance.OpenEventPage();
		}
	}
	
	void Update(){
		
	}
	
	void TouchListDown(){
		
		bScrollMove = false;
		bTouchPress = true;
		
		touchStartPos = Input.mousePosition;
		
		tk2dUIManager.Instance.OnInputUpdate += TouchMove;
	}
	
	void TouchMove(){
		if(bTouchPress){
			float gab = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);
			if(gab >= 20){
				// Checking bScrollMove makes the cancel fire only once per drag.
				if(m_selectEventListItem != null && !bScrollMove){
					m_selectEventListItem.TouchCancel();
				}
				
				bScrollMove = true;
			}
		}
		
	}
	
	void TouchListRelease(){
		
		bScrollMove = false;
		bTouchPress = false;
		tk2dUIManager.Instance.OnInputUpdate -= TouchMove;
	}
	
	void TouchListItem(EventListItem listItem){
		m_selectEventListItem = listItem;
	}

}
