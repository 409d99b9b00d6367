/*
 * Shows the player's battle log and season rank history as two sets of rows under one scroll area.
 * The Battle Log and Rank Log buttons switch between them through SetKind. Each set is built only
 * once, while its list is empty. Battle log rows come from BattleManager data when the screen
 * opens. Rank rows come from cached data, or else from a network request whose reply is stored in
 * BattleManager before the rows are built.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleRecordUI : UIBase {

	enum LogKind
	{
		BattleLog,RankLog,
	}
	
	/// <summary>
	/// Set while the screen is open and cleared by the exit button, so other code can reach the
	/// open instance.
	/// </summary>
	public static BattleRecordUI nowUI;
	
	public tk2dSprite TitleText_Image;
	public GameObject BattleLogPrefab;
	public GameObject RankLogPrefab;
	public Transform ListParent;
	public tk2dUIItem MenuOut_Btn;
	public tk2dUIItem RankLog_Btn;
	public tk2dUIItem BattleLog_Btn;
	
	public tk2dUIScrollableArea ScrollArea;
	
	List<GameObject> BattleLogList = new List<GameObject>();
	List<GameObject> RankLogList = new List<GameObject>();
	public TextureDownList PicDown = new TextureDownList();
	
	void Start () {
		MenuOut_Btn.OnClick += TouchMenuOut;
		RankLog_Btn.OnClick += TouchRankLog;
		BattleLog_Btn.OnClick += TouchBattleLog;
		
	}
	
	void Update () {
		PicDown.Update();
	}
	
	public override void BringIn()
	{
		base.BringIn();
		nowUI = this;
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.hide_BotBtn(true);
		UIManager.instance.SetTopUserKind(TopUIType.Blk_Acpt);
		SetBattleLogList();
	}
	
	void TouchMenuOut()
	{
		nowUI = null;
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		UIManager.instance.BringIn_UI(false);
	}
	
	void SetKind(LogKind _kind)
	{
		// Only the chosen set stays active. The other set is hidden, not destroyed, so switching
		// back does not rebuild it.
		bool Flag = _kind == LogKind.BattleLog;
		for(int i = 0; i < BattleLogList.Count; i++)
		{
			BattleLogList[i].SetActive(Flag);
		}
		Flag = _kind == LogKind.RankLog;
		for(int i = 0; i < RankLogList.Count; i++)
		{
			RankLogList[i].SetActive(Flag);
		}
		
		SetScrollLength(_kind);
		TitleText_Image.SetSprite(_kind == LogKind.BattleLog ? "RankBattle_Text_04" : "RankBattle_Text_03");
	}
	
	/// <summary>
	/// Each row takes 130 units, minus a fixed margin for each kind: four battle rows give 450 and
	/// four rank rows give 470.
	/// </summary>
	void SetScrollLength(LogKind _kind)
	{
		if(_kind == LogKind.BattleLog)
			ScrollArea.ContentLength = (BattleLogList.Count * 130) - 70;
		else
			ScrollArea.ContentLength = (RankLogList.Count * 130) - 50;
	}
	
	void TouchBattleLog()
	{
		SetKind(LogKind.BattleLog);
	}
	
	void SetBattleLogList()
	{
		// Rows are built only while the list is empty, so opening the screen again keeps the first
		// set of rows.
		if(BattleLogList.Count <= 0 )
		{
			List<BattleGameLogList> List = BattleManager.instance.BattleGameLogList;
			for(int i = 0; i < List.Count; i++)
			{
				GameObject NewObject = Instantiate(BattleLogPrefab) as GameObject;
				Transform NewTransf = NewObject.transform;
				NewTransf.parent = ListParent;			
				NewTransf.localScale = Vector3.one;
				// Rows start at y 275 and step down by 130, so row 2 sits at y 15.
				Vector3 local_pos = new Vector3(320,275 + (-130 * i),0);
				NewTransf.localPosition = local_pos;
				BattleLogList.Add(NewObject);
				BattleUserListItem b_item = NewObject.GetComponent<BattleUserListItem>();
				b_item.SetBattleLog(List[i]);
				PicDown.AddData(b_item.Pic_Texture,List[i].PtnURL,Vector3.one * 1.1f);
			}
			SetScrollLength(LogKind.BattleLog);
		}
	}

	public void CheckFriendInviteBtn()
	{
		for(int i = 0; i < BattleLogList.Count; i++)
		{
			BattleLogList[i].GetComponent<BattleUserListItem>().CheckFriendInviteBtn();
		}
	}
	
	/// <summary>
	/// With cached rank records the rows are shown at once. Otherwise they are requested, and
	/// ReceiveRankRecodeList shows them when the reply arrives.
	/// </summary>
	void TouchRankLog()
	{
		if(BattleManager.instance.myRankRecodeListData.Count > 0)
		{
			SetRankLogList();

			SetKind(LogKind.RankLog);
			return;
		}
		NetManager.instance.SendRankRecodeList( new netReciveDataDel( ReceiveRankRecodeList ) );
	}
	
	/// <summary>
	/// A nonzero ResultCode shows a network alert with the code and leaves the view unchanged. Zero
	/// stores the records, builds the rows and switches to the rank view.
	/// </summary>
	void ReceiveRankRecodeList( Dictionary<string, object> _data )
	{
		int ResultCode = JsonDecode.toInt("ResultCode",_data);
		
		if(ResultCode != 0 ) {
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14],NetRequest.MonRef,ResultCode));
		}else{
			BattleManager.instance.SetRankRecodeData(_data);
			SetRankLogList();
			
			SetKind(LogKind.RankLog);
		}
	}
	
	void SetRankLogList()
	{
		if(RankLogList.Count <= 0 )
		{
			List<BattleRankRecodeData> List = BattleManager.instance.myRankRecodeListData;
			for(int i = 0; i < List.Count; i++)
			{
				GameObject NewObject = Instantiate(RankLogPrefab) as GameObject;
				Transform NewTransf = NewObject.transform;
				NewTransf.parent = ListParent;			
				NewTransf.localScale = Vector3.one;
				Vector3 local_pos = new Vector3(320,275 + (-130 * i),0);
				NewTransf.localPosition = local_pos;
				RankLogList.Add(NewObject);
				NewObject.GetComponent<BattleRankLogUI>().SetData(List[i]);
			}
			
			SetScrollLength(LogKind.RankLog);
		}
	}
}
