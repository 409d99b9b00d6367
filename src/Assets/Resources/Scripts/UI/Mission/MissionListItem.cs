/*
 * Shows one mission row and claims its reward. SetData fills the icon, reward count, text and
 * progress, and shows the claim button only for a completed mission outside the success menu.
 * Claiming sends the mission kind and index to the server; the reply passes the server's point
 * figures to UserMain, marks the mission received, shows a reward popup, counts an all-clear step
 * when the date-mission tab is open, and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionListItem : MonoBehaviour {

	public tk2dSprite		ItemIcon_Sprite;
	public tk2dTextMesh		ItemCnt_Text;
	public TextMesh			Info_Text;
	public TextMesh			MissionCnt_Text;
	public tk2dUIItem 		Get_Btn;
	public GameObject		Complete_Sprite;
	
	private MissionData data;

	// Use this for initialization
	void Start () {
		Get_Btn.OnClick += TouchGetBtn;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetData(MissionData _data, bool _successMenu)
	{
		data = _data;
		ItemIcon_Sprite.SetSprite (UserMain.instance.GetSpriteName (data.itemtype));
		ItemCnt_Text.text = data.itemCnt.ToString ();
		Info_Text.text = data.InfoText;

		int _nowcnt = data.MissionCnt;
		// In the success menu progress is capped at the goal: with MissionCnt 7 and SuccessCnt 5
		// it reads (5/5) rather than (7/5).
		if (_successMenu) { 
			if(_nowcnt > data.SuccessCnt)_nowcnt = data.SuccessCnt;
		}

		MissionCnt_Text.text = string.Format ("({0}/{1})", _nowcnt, data.SuccessCnt);
		bool _success = data.SuccessCheck;
		Complete_Sprite.SetActive (_success);
		// The claim button needs a completed mission and is never shown in the success menu.
		Get_Btn.gameObject.SetActive (_success && !_successMenu);
	}

	//보상 받는 버튼 누름
	void TouchGetBtn()
	{
		NetManager.instance.SendReceiveMissionItemGet (data.kind,data.Index, ReceiveMissionItem);
	}

	//보상 받는 함수 패킷
	void ReceiveMissionItem(Dictionary<string, object> _data)
	{
		MissionManager.instance.MissionSuccessCount ();

		SoundManager.instance.playFxSound (SoundIndex.menu_buy);
		
		int _goBell			= JsonDecode.toInt ("GoBell", _data);//캐쉬
		int _stempPow 		= JsonDecode.toInt ("SwBell", _data);//깨어난신전 스테미너
		long _goldPow 		= JsonDecode.toLong ("Gold", _data);//골드
		int _actPw	 		= JsonDecode.toInt ("ActPw", _data);//활동력
		//친구 포인트
		int _friend	 		= JsonDecode.toInt ("SvBell", _data);
		int _monticket	 	= JsonDecode.toInt ("MonTk", _data);//영웅 뽑기 티켓
		int _blackPoint	 	= JsonDecode.toInt ("BlkCo", _data);//검은신전 포인트
		
		// The reward is applied by passing the server's figure for each point type, not by adding
		// itemCnt locally.
		UserMain.instance.updateSeverPoint(MoneyType.Cash,_goBell);
		UserMain.instance.updateSeverPoint(MoneyType.Stamina,_stempPow);
		UserMain.instance.updateSeverPoint(MoneyType.Game,_goldPow);
		UserMain.instance.updateSeverPoint(MoneyType.ActPw,_actPw);
		UserMain.instance.updateSeverPoint (MoneyType.Friend, _friend);
		UserMain.instance.updateSeverPoint (MoneyType.Unit_Ticket, _monticket);
		UserMain.instance.updateSeverPoint(MoneyType.BlkCo,_blackPoint);
		
		int _result = JsonDecode.toInt ("PstFlg", _data);
		
		// A PstFlg of 1 is passed to ReceiveItem and appends an extra line to the popup message.
		bool _success = (_result == 1);
		
		data.ReceiveItem (_success);
		
		string msgText = string.Format(TextData.MissionText[0] , TextData.UserPointText[(int)data.itemtype] , data.itemCnt);
		
		if(_success)
		{
			msgText += TextData.MissionText[6];
		}
		
		PopupData popData = new PopupData (PopupType.Notice | PopupType.GetPointShow   , TextData.MissionText[10] , msgText);
		popData.pointType = data.itemtype;
		popData.point = data.itemCnt;
		
		PopUpManager.instance.addPopDialog (PopUpUI.Normal , popData);

		if(UIMissionList.instance.GetKind () == MissionUIKind.DateMissionUi)
		{
			MissionManager.instance.AddDateMissionCntCheck(DateMissionType.DateMission_AllClear , 1);
		}

		// Called last so the rebuilt list reflects the claimed mission.
		UIMissionList.instance.Init ();
	}
}
