/*
 * Victory screen for a player battle. The first BringIn collapses the main panel to zero and
 * reports a win to the server; later BringIns only reactivate the game UI. A successful reply
 * fills in the score and coin texts and moves uiAniState from 0 to 1, after which Update plays a
 * single scale-up and moves on to 2. A failed reply shows a notice that returns to the lobby. The
 * out button requests battle entry data and opens the user list, and the enemy info button loads
 * the opponent's party into the friend info screen.
 */
using UnityEngine;

public class UserBattleWinUI : UIBase
{
	public tk2dUIItem outBtn;
	public tk2dUIItem enemyInfoBtn;

	public TextMesh totalAddScoreText;
	public TextMesh totalAddScoreTitle;
	public TextMesh addBlackCoinNumText;
	public TextMesh addBlackCoinNumTitle;
	public TextMesh winScoreText;
	public TextMesh winScoreTitle;
	public TextMesh continueBonusScoreText;
	public TextMesh continueBonusScoreTitle;


	public Transform backLightImg;
	public Transform backCircleImg;

	public Transform mainObjTr;

	int totalAddScore = 0;
	int addScore = 0;
	int blackCoinNum = 0;
	/// <summary>
	/// Reset by add_AniState and increased every frame in Update.
	/// </summary>
	float runTime = 0.0f;
	#region aniState

	/// <summary>
	/// 0 waits for the server reply, 1 starts the scale-up, and 2 or higher do nothing in Update.
	/// </summary>
	int uiAniState = 0;

	void add_AniState()
	{
		++uiAniState;
		runTime = 0.0f;
	}

	#endregion

	/// <summary>
	/// Ensures the win is sent only once per instance; BringIn's other branch handles returning to
	/// this screen.
	/// </summary>
	bool bInit = false;

	#region UnityFunction
	// Use this for initialization
	void Start()
	{
		outBtn.OnClick += outBtnUI;
		enemyInfoBtn.OnClick += enemyInfoBtnUI;
		totalAddScoreTitle.text = TextData.BattleText[26];
		addBlackCoinNumTitle.text = TextData.BattleText[27];
		winScoreTitle.text = TextData.BattleText[28];
		continueBonusScoreTitle.text = TextData.BattleText[29];
	}

	public override void BringIn()
	{
		base.BringIn();

		if (!bInit)
		{
			// Hidden until Update, at state 1, scales the panel up from zero.
			mainObjTr.localScale = Vector3.zero;

			int battleResultType = (int)BattleCode.Win;

			NetManager.instance.SendBattleEnd(battleResultType, ReceiveBattleEnd);
			bInit = true;
		}
		else
		{
			UIManager.instance.m_pGameUI.set_Active(true);
		}
	}

	void ReceiveBattleEnd(System.Collections.Generic.Dictionary<string, object> _data)
	{

		// A ResultCode of 0 means success; anything else goes to the lobby notice.
		int result = JsonDecode.toInt("ResultCode", _data);

		if (result == 0)
		{
			BattleReulstData resultData = new BattleReulstData(_data);
			totalAddScoreText.text = string.Format(TextData.BattleText[2], resultData.AdRn);
			// The win score is the total minus the streak bonus; an AdRn of 30 with an AdScvRn of
			// 10 shows "+20" here and "+10" below.
			winScoreText.text = "+" + (resultData.AdRn - resultData.AdScvRn);
			continueBonusScoreText.text = "+" + resultData.AdScvRn;
			addBlackCoinNumText.text = string.Format(TextData.GlovalText[23], resultData.AddBlackCoin);

			// Moves from state 0 to 1, so the next Update starts the scale-up.
			add_AniState();

		}
		else
		{
			PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, string.Empty, TextData.PopUpText[30], PopupResultLobby));
		}
	}

	void PopupResultLobby(PopResult _result, object _param)
	{
		// 창 닫고 로비로
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		// Releases the battle and switches to the menu state before the lobby UI is opened.
		Main.instance.set_State(MainState.Menu);

		UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.NONE);
	}
	#endregion

	#region UITouchEvent

	void outBtnUI()
	{
		// Moves the animation state on before sending; past state 1, this only changes a value
		// Update ignores.
		add_AniState();
		NetManager.instance.SendBattleEnter(BattleUiEnter);
	}

	void BattleUiEnter(System.Collections.Generic.Dictionary<string, object> _dicData)
	{
		int errorCode = JsonDecode.toInt("ResultCode", _dicData);
		if (errorCode != 0)
		{
			// The alert shows the request name and error code, and the method returns, leaving
			// this screen open.
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.Enter, errorCode));
			return;
		}

		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.Menu);

		// 사용자 리스트를 파싱하여 갱신
		BattleManager.instance.SetRankUserListDecode(_dicData);
		UIManager.instance.newUIMenu(UI_Type.MenuUI, UI_InfoType.Battle_UserList, SoundIndex.menu_button_1);
	}

	void enemyInfoBtnUI()
	{
		FriendData selectFriend = new FriendData();
		// The enemy's UserID is cast to int for the friend record.
		selectFriend.friendUserID = (int)BattleManager.instance.enemyUserData.UserID;
		selectFriend.nickName = BattleManager.instance.enemyUserData.userName;
		FriendManager.instance.m_pSelectFriend = selectFriend;

		// 새로 가져 오자
		NetManager.instance.SendGetMonParies(selectFriend.friendUserID, reciveFreindPartyInfoDel);
	}

	void reciveFreindPartyInfoDel(System.Collections.Generic.Dictionary<string, object> _data)
	{
		// 해당 정보를 표기해준다.
		FriendManager.instance.setSelectFriendPartyInfo(_data);
		// Hides the game UI before opening the friend screen; BringIn's else branch turns it back
		// on when this screen returns.
		UIManager.instance.m_pGameUI.set_Active(false);

		//출력전 기존 다른 지저분한것은 그냥 끈다.		
		UIManager.instance.Dismiss_UI();

		// 출력한다.
		UIManager.instance.addUIMenu(UI_InfoType.FriendInfoUI, SoundIndex.menu_button_1);
	}

	void ReciveUserBattleEnd(System.Collections.Generic.Dictionary<string, object> data)
	{
		BattleManager.instance.SetRankUserListDecode(data);

		// 창 닫고 로비로
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.Menu);
	}
	#endregion

	#region UpdateFunction

	#region AniStateUpdate

	void Update()
	{
		// Accumulates in every state, including while waiting in state 0.
		runTime += Time.deltaTime;

		if (uiAniState == 0)
		{
			return;
		}

		if (uiAniState == 1)
		{
			AnimateScale.Do(mainObjTr.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.spring, 0.3f);
			// Moves straight on to state 2, so the 0.3 s spring scale starts only once.
			add_AniState();
		}
		else if (uiAniState == 2) // 외치고
		{

		}
		else if (uiAniState == 3) // 끝
		{

		}
	}
	#endregion

	#endregion
}
