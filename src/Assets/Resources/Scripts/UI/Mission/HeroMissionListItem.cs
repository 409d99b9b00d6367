/*
 * Drives one row of the monster-book mission list. SetUnitTableData must be called first to supply
 * the UnitSetTable and the callback; UnitSetListCreate then fills five pooled unit icons, dims
 * units the player does not own, and shows the text, price and buttons. Pressing receive hides the
 * button and asks the server for the reward; the reply marks the book complete, adds the points
 * locally and refreshes the mission counts. In the JPN locale a second button makes this set the
 * active party buff, with a confirmation popup when another set holds it, and the callback tells
 * the owner which row now holds the buff.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroMissionListItem : MonoBehaviour {

	public GameObject UnitPrefab;
	public Transform UnitParent;
	public TextMesh Title_Text;
	public TextMesh RewardTitle_Text;
	public TextLabel SkillInfo_Text;
	public TextMesh Price_Text;
	public GameObject SuccessObj;


	public tk2dUIItem ReceiveButton;
	public tk2dUIItem SetButton;

	public tk2dSprite SetButtonText;
	public tk2dSlicedSprite SetButtonImgSp;

	public GameObject LineImage;
	public tk2dSprite	BuffIcon;

	/// <summary>
	/// Set by SetUnitTableData and read by every other method, so it is null until that call.
	/// </summary>
	private UnitSetTable data;

	private static Vector3 DarObjectPos = new Vector3 (0f,0f,-1.1f);



	// Use this for initialization
	void Start () {
		ReceiveButton.OnClick += TouchEventReceiveButton;
		SetButton.OnClick += TouchEventSetButton;
		RewardTitle_Text.text = TextData.MissionText [13];
	}
	
	// Update is called once per frame
	void Update () {

	}

	public GameObject OffImagePrefab;

	List<UnitIconObj> UnitList = new List<UnitIconObj> ();

	public ChangeBuffDel del;

	public void SetUnitTableData(UnitSetTable _data, ChangeBuffDel _del)
	{
		data = _data;
		del = _del;
	}

	public void UnitSetListCreate()
	{
		// Computed once and reused below for the receive button's final state.
		bool ResultCheck = data.MissionSuccessCheck ();
		

		SuccessObj.SetActive (ResultCheck);

		CreateUnitObjectList ();

		int index = 0;
		foreach (int _id in data.unitTableID) {

			UnitTableData _unitTable = TableDataManager.instance.get_UnitTableData (_id);

			// Icons are filled in the order of unitTableID, so the set must hold at most five IDs,
			// the size of the pool; icons beyond the set's count keep whatever they showed before.
			UnitList[index].SetUnit(_unitTable.tableID ,_unitTable);

			if(!UserMain.instance.UnitHaveCheck(_unitTable.tableID))
			{
				// Each unit the player does not own gets an overlay parented to its icon at
				// DarObjectPos.
				GameObject _obj = Instantiate(OffImagePrefab) as GameObject;
				Transform _trans = _obj.transform;
				_trans.parent = UnitList[index].transform;
				_trans.localPosition = DarObjectPos;
			}

			index ++;	
		}

		Title_Text.text = data.title;
		SkillInfo_Text.text = data.info;

		bool buttonOn = ! UserMain.instance.CheckMonBookComplete(data.id);
		ReceiveButton.gameObject.SetActive (buttonOn );
		
		Price_Text.text = Convert.ToString (data.MoneyCnt);


		// Final receive-button state: shown only when the mission is met and the reward has not
		// yet been taken.
		ReceiveButton.gameObject.SetActive (ResultCheck && buttonOn );

		if(GameData.LocaleCode == LOCALCODE.JPN)
		{
			set_DogamBuffBtn();

			// If this set already holds the buff, the row reports itself to the owner through the
			// callback.
			if(UserMain.instance.setUnitBuffIndex == data.id)
			{
				del(this);
			}
		}

		// The sprite name is built from the enum's integer, so a buffType of 2 gives Buff_2.
		BuffIcon.SetSprite("Buff_"+(int)data.buffType);
	}

	void CreateUnitObjectList()
	{
		// The five icons are built on the first call only and reused on later calls.
		if (UnitList.Count <= 0) {

			for(int i = 0; i < 5 ; i ++)
			{
				GameObject _obj = Instantiate(UnitPrefab) as GameObject;
				Transform _trans = _obj.transform;
				_trans.parent = UnitParent;
				_trans.localScale = Vector3.one;
				// Icons sit 115 units apart starting at x = -29, giving -29, 86, 201, 316 and 431.
				_trans.localPosition = new Vector3(115f * i - 29, 0f, -0.1f);

				UnitList.Add(_obj.GetComponent<UnitIconObj>());
			}
		} 
	}

	//====================================================
	// 버튼 등록
	//====================================================

	//받기 버튼
	void TouchEventReceiveButton()
	{
		// Hidden before the request so the reward cannot be requested twice while the reply is
		// pending.
		ReceiveButton.gameObject.SetActive (false);
		NetManager.instance.SendGetMonBookReward (data.id, ReceiveMissionItemResult);
	}

	void TouchEventSetButton()
	{
		// Pressing the set that already holds the buff does nothing.
		if (UserMain.instance.setUnitBuffIndex == data.id)
			return;

		// A positive index means another set holds the buff, so the player must confirm replacing
		// it; PopupBuffResult sends the change only on Yes.
		if (UserMain.instance.setUnitBuffIndex > 0) {

			UnitSetTable _preTable = TableDataManager.instance.getUnitSetTable(UserMain.instance.setUnitBuffIndex);

			PopupData popData = new PopupData (PopupType.Choise, string.Empty, string.Format (TextData.UnitText2 [6], _preTable.title), PopupBuffResult);
			PopUpManager.instance.addPopDialog (PopUpUI.Normal, popData);
			
		}
		else
		{
			send_SetPartyBuff();
		}
	}

	void send_SetPartyBuff()
	{
		NetManager.instance.SendChgMonBkIdx (data.id, ReceiveSetPartyBuffResult);
	}

	void ReceiveSetPartyBuffResult(Dictionary<string, object> _data)
	{
		int _resultCode = JsonDecode.toInt ("ResultCode", _data);

		// The local buff index and the button are updated only when the server returns code 0.
		if (_resultCode == 0) {
			change_BuffIndex();
			set_DogamBuffBtn();
		} else {
		}
	}

	void PopupBuffResult(PopResult _result, object _param)
	{
		if (_result == PopResult.Yes) {
			send_SetPartyBuff();
		}
	}

	void change_BuffIndex()
	{
		UserMain.instance.setUnitBuffIndex = data.id;
		if (del != null)del (this);
	}

	public void set_DogamBuffBtn()
	{
		bool _state1 = data.MissionSuccessCheck ();
		bool _state2 = ! UserMain.instance.CheckMonBookComplete (data.id);
		// The set button appears only once the mission is met and its reward has been received.
		if (_state1 && !_state2) {
			SetButton.gameObject.SetActive(true);
		} else {
			SetButton.gameObject.SetActive(false);
		}

		if(UserMain.instance.setUnitBuffIndex == data.id)
		{
			SetButtonText.SetSprite("Guild_Text_23");
			SetButtonImgSp.SetSprite("Button_117X87_01_off");
		}
		else
		{
			SetButtonText.SetSprite("Guild_Text_24");
			SetButtonImgSp.SetSprite("Button_77X67_00_off");
		}
	}

	void ReceiveMissionItemResult(Dictionary<string, object> _data)
	{
		// The reply is not read; completion and points are applied locally from the table data.
		UserMain.instance.SetMonBookComplete (data.id);

		string msgText = string.Format (TextData.MissionText [3], TextData.UserPointText [(int)data.MoneyType],data.MoneyCnt);
		PopupData popData = new PopupData (PopupType.Notice | PopupType.ImageTitle | PopupType.GetPointShow, "Mission_09", msgText);
		popData.pointType = data.MoneyType;
		popData.point = data.MoneyCnt;
		
		UserMain.instance.addPlayerPoint (popData.pointType, popData.point);
		PopUpManager.instance.addPopDialog (PopUpUI.Normal, popData);

		UIMissionList.instance.ResetMissionCnt ();

		if(GameData.LocaleCode == LOCALCODE.JPN)set_DogamBuffBtn();
	}

}
