/*
 * Runs a double-or-nothing red/blue card bet on a battle reward, driven by a per-frame state
 * machine. After the panel slides in, the card flips face-down and the player picks red or blue or
 * stops. The pick goes to the server, and the reply decides a win or a loss. A win advances
 * multiplyCount, so the reward shown steps through 1, 2, 4 and 8. Either a loss or the final win
 * closes the panel and restores the previous UI. GameData.recentlyCardList holds the recent-colour
 * history and is rotated on every result.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultBonusDice : UIBase {
	private enum BtnType{
		StopBtn,
		RedBtn,
		BlueBtn,
	}
	private enum UIState{
		Init,
		RotateCardAni,		// 좌우 움직임
		WaitChoice,			// 유저 선택 대기
		SendChoice,			// 선택 값 전송
		OpenCardAni,		// 선택한 카드 오픈
		FailAni,			// 실패
		WinAni,				// 성공
		UpCountAni,			// 횟수 증가
	}

	public TextMesh recentText;
	public TextMesh sucessText;

	public tk2dUIItem stopBtn;
	public tk2dUIItem blueBtn;
	public tk2dUIItem redBtn;

	public BattleBonusCardListItem currentItem;
	public BattleBonusCardListItem nextItem;

	public RecentlyColorCard selectColorCard;
	public GameObject recentlyCardObj;

	public tk2dSprite btnText;

	public RecentlyColorCard[] recentlyCard;

	/// <summary>
	/// Slot 0 of the recent-card row; each later slot adds recentlyCardAddPos, including its z
	/// offset.
	/// </summary>
	private Vector3 recentlyCardStartPos = new Vector3(-173f, -30f, 0.1f);
	private Vector3 recentlyCardAddPos = new Vector3(50f, 0f, 0.1f);
	private int maxRecentlyCardNum = 6;
	
	/// <summary>
	/// Reward multipliers indexed by multiplyCount: the current item shows
	/// multiplyNum[multiplyCount] and the next item shows the entry after it.
	/// </summary>
	private int[] multiplyNum = new int[] {1, 2, 4, 8};
	private int maxMultiplyNum = 3;				// 배팅 가능 횟수
	
	private Vector3 startPos = new Vector3(640f, 0f, -500f);
	private Vector3 endPos = new Vector3(0f, 0f, -500f);
	
	private GameObject resultObj;
	
	private bool bWin;
	private int multiplyCount;
	private float runTime;
	private UIState uiState;
	
	/// <summary>
	/// Sub-step inside the current UIState; set_UIState and add_AniState both reset it together
	/// with runTime.
	/// </summary>
	private int uiAniState;
	private CardColor m_selectCardColor;

	public TextLabel diceInfoText;

	// Use this for initialization
	void Start () {
		// These handlers stay wired for the object's lifetime, but each one ignores clicks outside
		// WaitChoice.
		stopBtn.OnClick += stopBtnUI;
		redBtn.OnClick += redBtnUI;
		blueBtn.OnClick += blueBtnUI;

		diceInfoText.text = TextData.GlovalText[26];
		recentText.text = TextData.BattleText[18];
		sucessText.text = TextData.BattleText[19];
	}
	
	public override void BringIn ()
	{
		base.BringIn ();
		// 뜰 때 애니메이션
		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, startPos, endPos, new EZAnimation.Interpolator(EZAnimation.linear), .5f, 0f);
		set_UIData();

		SoundManager.instance.playFxSound(SoundIndex.result_draw);
	}

	private void set_BtnActive(BtnType _type, bool bActive){
		switch(_type){
		case BtnType.BlueBtn:
			blueBtn.gameObject.SetActive(bActive);
			break;
		case BtnType.RedBtn:
			redBtn.gameObject.SetActive(bActive);
			break;
		case BtnType.StopBtn:
			stopBtn.gameObject.SetActive(bActive);
			break;
		}
	}
	
	private void set_UIData(){
		Debug.Log("multiplyCount:" + multiplyCount);
		// At multiplyCount 1, the current item is built with x2 and the next item with x4.
		currentItem.set_GiftItemData(GameData.selectItem.itemType, GameData.selectItem.equipData, GameData.selectItem.itemValue, GameData.selectItem.itemLevel, multiplyNum[multiplyCount]);
		nextItem.set_GiftItemData(GameData.selectItem.itemType, GameData.selectItem.equipData, GameData.selectItem.itemValue, GameData.selectItem.itemLevel, multiplyNum[multiplyCount + 1]);
		
		// Reads the first maxRecentlyCardNum entries, so recentlyCardList and recentlyCard must
		// each hold at least six.
		for(int i = 0; i < maxRecentlyCardNum; i++){
			recentlyCard[i].set_CardColor((CardColor)GameData.recentlyCardList[i]);
		}
	}

	private void stopBtnUI(){
		if(uiState != UIState.WaitChoice) return;
		returnSelect();
	}

	private void returnSelect(){
		// Used by Stop, by a loss and by the final win, so every exit from the bet closes this
		// panel and restores the previous one.
		UIManager.instance.Dismiss_UI();
		UIManager.instance.BringIn_PreUI();
	}

	private void redBtnUI(){
		if(uiState != UIState.WaitChoice) return;

		sendChoisResult(CardColor.Red);
	}

	private void blueBtnUI(){
		if(uiState != UIState.WaitChoice) return;

		sendChoisResult(CardColor.Blue);
	}

	private void sendChoisResult(CardColor selColor){
		m_selectCardColor = selColor;
		// Moving to SendChoice disables the colour handlers until the server reply arrives. Update
		// has no case for this state, so nothing runs per frame while waiting.
		set_UIState(UIState.SendChoice);

		NetManager.instance.SendRedBlue(GameData.SelectStage, multiplyCount, m_selectCardColor == CardColor.Blue, reciveResultData);
	}

	private void reciveResultData(Dictionary<string, object> data){
		int resultCode = JsonDecode.toInt("ResultCode", data);

		// A non-zero code shows an alert and returns to WaitChoice, so the player can pick again
		// at the same multiplier.
		if(resultCode != 0) {
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.RdCho, resultCode));
			set_UIState(UIState.WaitChoice);
			return;
		}

		Dictionary<string, object> dbossMon = (Dictionary<string, object>)data["BossMon"];
		bool bwin = true;
		// The win is read from the boss-drop data for the item type. A Unit wins if either index
		// is non-zero. Any other item type keeps the default of true.
		switch(GameData.selectItem.itemType){
		case ItemType.Gold:
			bwin = JsonDecode.toInt("DrGo", dbossMon) > 0;
			break;
		case ItemType.Enchant:
			bwin = !JsonDecode.toString("DrArt", dbossMon).Equals(TextData.ZeroText);
			break;
		case ItemType.Unit:
			bwin = !JsonDecode.toString("DrMonIdx", dbossMon).Equals(TextData.ZeroText);
			if(!bwin) bwin = !JsonDecode.toString("DrMonMtrIdx", dbossMon).Equals(TextData.ZeroText);
			break;
		}

		set_UIState(UIState.OpenCardAni);
		select_Color(bwin, m_selectCardColor);
	}
	
	public override void Dismiss ()
	{
		// UI 내려갈 때 애니메이션
		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, endPos, startPos, new EZAnimation.Interpolator(EZAnimation.linear), .5f, 0f, null, moveEndDel);
	}
	
	private void moveEndDel(EZAnimation anim){
		currentItem.Release();
		nextItem.Release();

		base.Dismiss();
		
		UIManager.instance.release_UI(SoundIndex.menu_button_1);

	}

	// Update is called once per frame
	void Update () {
		switch(uiState){
		// uiState starts as Init, which is the enum's default value, so the first frame starts the
		// rotate animation.
		case UIState.Init:
			set_UIState(UIState.RotateCardAni);
			break;
		case UIState.RotateCardAni:
			update_RotateCardAni();
			break;
		case UIState.WaitChoice:

			break;
		case UIState.OpenCardAni:
			update_OpenCardAni();
			break;
		case UIState.FailAni:
			update_FailAni();
			break;
		case UIState.WinAni:
			update_WinAni();
			break;
		case UIState.UpCountAni:
			update_UpCountAni();
			break;			
		}
	}
	
	private void set_UIState(UIState state){
		uiState = state;
		
		switch(state){
		case UIState.Init:
			break;
		case UIState.RotateCardAni:

			break;
		case UIState.WaitChoice:
			set_BtnActive(BtnType.BlueBtn, true);
			set_BtnActive(BtnType.RedBtn, true);
			set_BtnActive(BtnType.StopBtn, true);
			break;
		case UIState.OpenCardAni:
			SoundManager.instance.playFxSound(SoundIndex.result_look);

			set_BtnActive(BtnType.BlueBtn, false);
			set_BtnActive(BtnType.RedBtn, false);
			set_BtnActive(BtnType.StopBtn, false);
			break;
		case UIState.FailAni:
			SoundManager.instance.playFxSound(SoundIndex.equip_fail);

			break;
		case UIState.WinAni:
			SoundManager.instance.playFxSound(SoundIndex.unit_success2);
			break;
		case UIState.UpCountAni:
			break;
		}
		
		// Every transition restarts the sub-step and timer, so each state's update method starts
		// from its step 0.
		uiAniState = 0;
		runTime = 0f;
	}
	
	private void update_FailAni(){
		runTime += Time.deltaTime;
		
		if(uiAniState == 0){
			if(resultObj != null){
				Destroy(resultObj);
				resultObj = null;
			}
			Debug.LogError("make LoseUI Effect");
			resultObj = Instantiate(Resources.Load("K_UI/Effect/LoseUIEffect")) as GameObject;
			resultObj.transform.parent = selectColorCard.transform;
			resultObj.transform.localPosition = new Vector3(0f, 0f, -20f);

			add_AniState();
		}else if(uiAniState == 1){
			if(runTime >= 3f){
				Destroy(resultObj);
				resultObj = null;

				returnSelect();
				
				add_AniState();
			}
		}
	}
	
	private void update_WinAni(){
		runTime += Time.deltaTime;
		
		if(uiAniState == 0){
			// The win that brings multiplyCount to maxMultiplyNum shows the big-win effect. With
			// count 2, 2 + 1 >= 3 is true.
			if(multiplyCount + 1 >= maxMultiplyNum){
				resultObj = Instantiate(Resources.Load("K_UI/Effect/BigWinUIEffect")) as GameObject;
			}else{
				resultObj = Instantiate(Resources.Load("K_UI/Effect/WinUIEffect")) as GameObject;
			}
			resultObj.transform.parent = selectColorCard.transform;
			resultObj.transform.localPosition = new Vector3(0f, 0f, -20f);
			
			add_AniState();
		}else if(uiAniState == 1){
			if(runTime >= 3f){
				Destroy(resultObj);
				// set_UIState runs before the increment, but update_UpCountAni only runs on a
				// later frame, so it already sees the new count.
				set_UIState(UIState.UpCountAni);
				multiplyCount++;
			}
		}

	}
	
	private void update_UpCountAni(){
		runTime += Time.deltaTime;
		
		if(uiAniState == 0){
			add_AniState();
			Debug.Log("multiplyCount:" + multiplyCount);
			Debug.Log("maxMultiplyNum:" + maxMultiplyNum);

			// Stores the earned multiplier. With count 3 this is 8, and 3 >= maxMultiplyNum then
			// ends the game instead of starting another round.
			GameData.selectItem.multiplyNum = multiplyNum[multiplyCount];
			if(multiplyCount >= maxMultiplyNum){
				returnSelect();
			}else{
				set_UIState(UIState.RotateCardAni);
			}
		}
	}

	private void add_AniState()
	{
		++uiAniState;
		runTime = 0f;
	}
	
	private void update_RotateCardAni(){
		runTime += Time.deltaTime;
		
		if(uiAniState == 0){
			// Refreshes the reward items and the history row for the new multiplyCount, then flips
			// the choice card to its back.
			set_UIData();
			AnimateRotation.Do(selectColorCard.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(0f, 180f, 0f), new EZAnimation.Interpolator(EZAnimation.expIn), 1f, 0f);

			for(int i = 0; i < maxRecentlyCardNum; i++){
				// Only the first round slides the row in from slot 0. Later rounds snap the cards
				// into place.
				if(multiplyCount == 0){
					AnimatePosition.Do(recentlyCard[i].gameObject, EZAnimation.ANIM_MODE.FromTo, recentlyCardStartPos, get_RecentlyCardPos(i), new EZAnimation.Interpolator(EZAnimation.expIn), 1f, 0f);
				}else{
					recentlyCard[i].transform.localPosition = get_RecentlyCardPos(i);
				}
			}
			add_AniState();
		}else if(uiAniState == 1){
            if(runTime >= 1f)set_UIState(UIState.WaitChoice);
		}
	}

	private Vector3 get_RecentlyCardPos(int index)
	{
		// Index 2 gives (-173, -30, 0.1) + (100, 0, 0.2) = (-73, -30, 0.3).
		return recentlyCardStartPos + recentlyCardAddPos * (float)index;
	}

	private void select_Color(bool _win, CardColor color){
		set_UIState(UIState.OpenCardAni);
		CardColor m_color = color;

		// On a loss the card is shown in the colour the player did not pick, so the face always
		// matches the outcome.
		if(!_win) m_color = color == CardColor.Blue ? CardColor.Red : CardColor.Blue;
		selectColorCard.set_CardColor(m_color);
		bWin = _win;

		// Drops the oldest entry and puts the new colour first, so the history length stays the
		// same.
		GameData.recentlyCardList.RemoveAt(GameData.recentlyCardList.Count - 1);
		GameData.recentlyCardList.Insert(0, (int)m_color);
	}
	
	private void update_OpenCardAni(){
		runTime += Time.deltaTime;
		
		if(uiAniState == 0){
			AnimateRotation.Do(selectColorCard.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(0f, 0f, 0f), new EZAnimation.Interpolator(EZAnimation.expIn), 1f, 0f);
			
			add_AniState();
		}else if(uiAniState == 1){
			if(runTime >= 1.5f){
				// Advancing the sub-step first keeps this branch from firing again if the new
				// state is not entered. When it is entered, set_UIState resets the sub-step to 0.
				add_AniState();

				if(bWin){
					set_UIState(UIState.WinAni);
					GameData.bDiceState = DiceState.Win;
					btnText.SetSprite("Gachya_Text_01");
				}else{
					set_UIState(UIState.FailAni);
					GameData.bDiceState = DiceState.Lose;
				}
			}
		}
	}
}
