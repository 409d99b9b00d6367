/*
 * Drives the on-screen controls of a player-versus-player battle. Awake registers this screen with
 * the game UI, Start wires the auto, speed, combo and back buttons, and BringIn syncs the time
 * scale, the button sprites and the party buff icon. initBotUI builds one UnitSkillListItem per
 * hero unit under listItemParents, then fills the rest of the level's slots with empty-slot items;
 * it builds only once until removeMagicCard clears the list. Each frame during a UserBattle,
 * check_AllUnitCoolTime decides whether the combo button shows. The per-unit methods find the card
 * whose pHero is the given controller and forward the call to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserBattleUI : UIBase
{
	public BattleUserInfo myInfo;
	public BattleUserInfo enemyInfo;

	public tk2dUIItem autoButton;
	public tk2dUIItem backButton;

	public GameObject listItemBackObj;

	public Transform[] listItemParents;
	/// <summary>
	/// Holds only real unit cards, in hero-list order; the empty-slot items made by initBotUI are
	/// parented but never added here, so Count can be lower than the number of slots.
	/// </summary>
	private List<UnitSkillListItem> listItems = new List<UnitSkillListItem>();

	public tk2dUIItem gameSpeedButton;
	public tk2dUIItem comboSkillBtnSp;

	public tk2dSprite autoBtnSp;
	public tk2dSprite speedBtnSp;

	private const string autoOnSpName = "Ingame_button_auto_on";
	private const string autoOffSpName = "Ingame_button_auto_off";

	private const string gameSpeedOnSpName = "Ingame_button_X2_on";
	private const string gameSpeedOffSpName = "Ingame_button_X2_off";

	/// <summary>
	/// Scratch field shared by set_AutoBtn and set_SpeedBtn.
	/// </summary>
	private string spName;

	//편성 유닛 세트 버프 교체 텍스트
	public tk2dSprite unitSetBuffIcon;
	public tk2dTextMesh unitSetBuffText;

	/// <summary>
	/// True while the combo button is shown; set_ComboSkillBtn compares it with the cooldown check
	/// so the button is only shown or hidden when that state changes, not every frame.
	/// </summary>
	private bool bMakeComboSkillBtn = false;
	private GameObject comboSkillEffectObj;

	/// <summary>
	/// Queue of portrait downloads; Update pumps it each frame and set_UserInfo adds to it.
	/// </summary>
	TextureDownList DownPicList = new TextureDownList();

	#region UnityFunction
	void Awake()
	{
		UIManager.instance.m_pGameUI.setUserBattleUI = this;
	}

	void Start()
	{
		autoButton.OnClick += AutoButtonUI;
		gameSpeedButton.OnClick += speedButtonUI;

		comboSkillBtnSp.OnClick += comboSkillUI;

		backButton.OnClick += backUI;
	}

	public override void BringIn()
	{
		base.BringIn();

		print("InGameUI BringIn");
		// Applies the speed stored on BattleManager, which speedButtonUI toggles, so the time
		// scale matches the speed sprite set just below.
		TimeManager.instance.set_TimeState(BattleManager.instance.gameTimeState);

		set_AutoBtn();
		set_SpeedBtn();
		UIManager.instance.SetTopUserKind(TopUIType.UserBattleChatting);

		// 버프 스프라이트 및 텍스트 변경
		if (GameData.LocaleCode == 0)
		{
			// 유닛 종류 부스팅 --> 고정값 수치로 변경됨
			UnitSetTable buffUnitSetTable = TableDataManager.instance.getUnitSetTable(UserMain.instance.setUnitBuffIndex);
			// With locale code 0 the buff comes from the user's set buff index; the icon is hidden
			// when no table is found for it.
			unitSetBuffIcon.gameObject.SetActive(buffUnitSetTable != null);
			if (buffUnitSetTable != null)
			{
				// The sprite name comes from the buff type's integer value, so a buff type of 3
				// selects "Buff_3".
				unitSetBuffIcon.SetSprite("Buff_" + (int)buffUnitSetTable.buffType);
				unitSetBuffText.text = string.Format(TextData.GlovalText[9], buffUnitSetTable.buffValue);
			}
		}
		else
		{
			// 유닛 세트 버프
			UnitSetTable buffUnitSetTable = UserMain.instance.userPartyDataArr[UserMain.instance.selectPartyIndex].getUnitSetTable;
			// Other locales take the unit-set table of the party at selectPartyIndex and hide the
			// icon when that party has none.
			unitSetBuffIcon.gameObject.SetActive(buffUnitSetTable != null);
			if (buffUnitSetTable != null)
			{
				unitSetBuffIcon.SetSprite("Buff_" + (int)buffUnitSetTable.buffType);
				unitSetBuffText.text = string.Format(TextData.GlovalText[9], buffUnitSetTable.buffValue);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{		
		DownPicList.Update();

		// The combo button is only re-evaluated during a UserBattle; otherwise it keeps whatever
		// state it last had.
		if (check_BattleState())
		{
			//콤보 스킬 확인
			set_ComboSkillBtn(check_AllUnitCoolTime());
		}
	}

	bool check_BattleState()
	{
		if (BattleManager.instance.battleState == BattleState.UserBattle)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void selectUnit(ComponentController con)
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			listItems[i].selectUnit(con);
		}
	}

	/// <summary>
	/// Returns true only when at least five cards exist, the first card's hero reports its skill
	/// available, and every other hero is alive with a cooldown not above zero. For example, with
	/// five cards, a positive cooldown on the third hero makes it return false, and the combo
	/// button hides.
	/// </summary>
	bool check_AllUnitCoolTime()
	{

		if (listItems.Count < 5)
			return false;

		bool bFirst = listItems[0].pHero.check_AvailableSkill();

		if (bFirst == false) return false;

		for (int i = 1; i < listItems.Count; ++i)
		{
			bool available = listItems[i].pHero.check_UnitLive();

			if (available == false) return false;

			// 스킬을 사용할 수 있다면.
			if (listItems[i].pHero.unitSkillCoolTime > 0) return false;
		}

		return true;
	}

	/// <summary>
	/// Acts only on changes: it shows the button when all units are ready and it is hidden, and
	/// hides it when it is shown and they are not; the other two cases do nothing.
	/// </summary>
	void set_ComboSkillBtn(bool bAllUnitCoolTime)
	{
		if (bMakeComboSkillBtn && bAllUnitCoolTime == false)
		{
			hide_ComboBtn();
		}
		else if (!bMakeComboSkillBtn && bAllUnitCoolTime == true)
		{
			make_ComboBtn();
		}
	}

	private void make_ComboBtn()
	{
		bMakeComboSkillBtn = true;

		// The special-skill effect is only spawned in the two-hand layout; the one-hand layout
		// just shows the button.
		if (UserMain.instance.optionData.OneHandUI == false)
		{
			// Any earlier effect is destroyed first, so repeated shows never stack effects.
			if (comboSkillEffectObj != null) Destroy(comboSkillEffectObj);
			comboSkillEffectObj = EffectManager.instance.make_SpSkillEffect();
			comboSkillEffectObj.transform.parent = listItemBackObj.transform;
			comboSkillEffectObj.transform.localPosition = new Vector3(0, 0, 0);
		}
		
		comboSkillBtnSp.gameObject.SetActive(true);
		PunchScale.Do(comboSkillBtnSp.gameObject, new Vector3(1f, 1f, 1f), 0.3f, 0f);
	}

	private void hide_ComboBtn()
	{
		bMakeComboSkillBtn = false;
		comboSkillBtnSp.gameObject.SetActive(false);
	}

	void comboSkillUI()
	{
		if (!isBattleState()) return;
		print(TextData.Green("comboSkillUI"));

		// LeaderIndex of the party at selectBattlePartyIndex is used directly as the index into
		// listItems, and that card's hero runs its skill with true passed in.
		listItems[UserMain.instance.userPartyDataArr[GameData.selectBattlePartyIndex].LeaderIndex].pHero.run_UnitSkill(true);
	}

	void backUI()
	{
		if (!BattleManager.instance.isBattleState()) return;
		BattleManager.instance.pauseGamePop();
	}

	void speedButtonUI()
	{
		// Toggles Normal to Double; any other state goes back to Normal.
		BattleManager.instance.gameTimeState = BattleManager.instance.gameTimeState == TimeState.Normal ? TimeState.Double : TimeState.Normal;
		TimeManager.instance.set_TimeState(BattleManager.instance.gameTimeState);

		set_SpeedBtn();
	}

	void AutoButtonUI()
	{
		BattleManager.instance.bAuto = !BattleManager.instance.bAuto;
		set_AutoBtn();
	}

	void set_AutoBtn()
	{
		spName = BattleManager.instance.bAuto ? autoOnSpName : autoOffSpName;
		autoBtnSp.SetSprite(spName);
	}

	void set_SpeedBtn()
	{
		spName = BattleManager.instance.gameTimeState == TimeState.Normal ? gameSpeedOffSpName : gameSpeedOnSpName;
		speedBtnSp.SetSprite(spName);
	}

	public void set_UserInfo(BattleUserData userData, TeamType team)
	{
		if (team == TeamType.Hero)
		{
			myInfo.set_UserInfo(userData);
			// The downloaded portrait is applied to the icon at 0.65 scale.
			DownPicList.AddData(myInfo.userIcon, userData.imgUrl, Vector3.one * 0.65f);
		}
		else
		{
			enemyInfo.set_UserInfo(userData);
			DownPicList.AddData(enemyInfo.userIcon, userData.imgUrl, Vector3.one * 0.65f);
		}
	}

	public override void backPopUp()
	{
		base.backPopUp();

		// 체력바 종료
		for (int i = 0; i < listItems.Count; i++)
		{
			// Releases each card while leaving the list itself intact; removeMagicCard is what
			// clears it.
			listItems[i].Release();
		}

		// Resets the time scale so leaving the screen does not keep double speed.
		TimeManager.instance.set_TimeState(TimeState.Normal);
	}

	#endregion

	bool isBattleState()
	{
		if (BattleManager.instance.battleState == BattleState.UserBattle) return true;
		else
			return false;
	}

	public void DownMagicCard()
	{
		// Springs the cards into one row over 0.5 s, 126 apart from x -252: card 0 goes to -252
		// and card 4 to 252.
		Vector3 startPos = new Vector3(-252f, -130f, -0.1f);
		float gapX = 126f;

		for (int i = 0; i < listItems.Count; i++)
		{
			AnimatePosition.Do(listItems[i].gameObject, EZAnimation.ANIM_MODE.To,
				startPos + new Vector3(gapX * i, 0f, 0f),
				EZAnimation.spring, 0.5f);
		}
	}

	public void removeMagicCard()
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			Destroy(listItems[i].gameObject);
		}
		// Clearing after destroying the objects lets the guard in initBotUI allow a rebuild.
		listItems.Clear();
	}

	GameObject makeListItem(int i, string listItemPath)
	{
		// Instantiates the prefab at the path, appends the slot index to its name, and parents it
		// under listItemParents[i] at unit scale and zero offset, so i must be within that array.
		GameObject cardObj = Instantiate(Resources.Load(listItemPath)) as GameObject;
		cardObj.name += i;
		cardObj.transform.parent = listItemParents[i];
		cardObj.transform.localScale = Vector3.one;
		cardObj.transform.localPosition = Vector3.zero;

		return cardObj;
	}

	public void initBotUI()
	{
		// Returns at once if the cards were already built.
		if (listItems.Count > 0) return;

		int i = 0;
		UnitController pCardData = null;
		GameObject cardItem = null;

		// 기본형에 따른 배치를 나눈다.		
		for (i = 0; i < UnitManager.instance.heroUnitList.Count; ++i)
		{
			pCardData = UnitManager.instance.heroUnitList[i];

			// A null hero is skipped but i still advances, so that slot gets no card and later
			// list positions no longer match slot numbers.
			if (pCardData == null) continue;

			// 적합하게
			if (UserMain.instance.optionData.OneHandUI == false)
			{
				cardItem = makeListItem(i, "K_UI/ListItem/InGameUnitIconObj");
			}
			else
			{
				cardItem = makeListItem(i, "K_UI/ListItem/InGameOneHandUnitIconObj");
			}

			UnitSkillListItem data = cardItem.GetComponent<UnitSkillListItem>();
			data.set_UnitSkill(pCardData, i);
			listItems.Add(data);

			// Cards for units with a skill ID of 0 or less are still listed, but their skill
			// button is disabled.
			if (pCardData.get_UnitData(UnitDataType.SkillID) <= 0) // 사용할수 없는 유닛
			{
				// 카드버튼 연결 해제.
				data.SkillBtn.enabled = false;
			}
		}

		// 주인공 제외 플레이 가능유닛이 5마리 라면..
		// 현재보유 유닛이 3마리 >> 비어있는 3개를 넣어준다.
		int emptyMakeCount = DefineClass.getLvPartyIndex(UserMain.instance.playerLv);
		// Continues i from the hero count up to the slot limit for the player's level; with 3
		// heroes and a limit of 5, empty items go into slots 3 and 4.
		for (; i < DefineClass.MAX_PARTYUNITNUMByLv[emptyMakeCount]; ++i)
		{
			if (UserMain.instance.optionData.OneHandUI == false)
			{
				cardItem = makeListItem(i, "K_UI/ListItem/EmptyUnitListItem");
			}
			else
			{
				cardItem = makeListItem(i, "K_UI/ListItem/EmptyOneHandUnitListItem");
			}

			EmptyUnitListItem data = cardItem.GetComponent<EmptyUnitListItem>();

			//UserUnitData 에 비어 있는 슬롯을 알려준다.
			data.set_EmptyIndex(i);
		}
	}

	/// <summary>
	/// Builds a comma-grouped decimal string by taking digits from the right and adding a comma
	/// after every third digit when more digits remain. Tracing 1234567 gives 7, 6, 5, a comma,
	/// then 4, 3, 2, another comma, then 1, for "1,234,567". Zero returns "0" at once.
	/// </summary>
	public string convert_NumToString(int num)
	{
		string convert_String = null;
		int level = 1;

		//0일 때
		if (num == 0)
			return "0";

		while (true)
		{
			int loNum = num / 10;
			int remainNum = num % 10;

			convert_String = remainNum + convert_String;

			//끝냄
			if (loNum == 0)
				break;

			if (level % 3 == 0)
			{
				convert_String = "," + convert_String;
			}
			num = loNum;
			level += 1;
		}
		return convert_String;
	}

	#region Hp 관련.
	/// <summary>
	/// Forwards to the first card whose hero is con; if no card matches, nothing happens.
	/// use_UnitSkill, reset_UnitSkill and set_Hp below follow the same lookup.
	/// </summary>
	public void set_Die(bool bDie, ComponentController con)
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			if (listItems[i].pHero == con)
			{
				listItems[i].set_Die(bDie);
				break;
			}
		}
	}

	public void use_UnitSkill(ComponentController con)//유닛의 카드 누름 효과
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			if (listItems[i].pHero == con)
			{
				listItems[i].use_UnitSkill();
				break;
			}
		}
	}

	/// <summary>
	/// Plays the press effect on every card rather than on one matching card.
	/// </summary>
	public void use_unitLeaderComboSkill()
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			listItems[i].use_UnitSkill();
		}
	}

	public void reset_UnitSkill(ComponentController con)
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			if (listItems[i].pHero == con)
			{
				listItems[i].reset_UnitSkill();
				break;
			}
		}
	}


	public void set_Hp(int nNow, ComponentController con)
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			if (listItems[i].pHero == con)
			{
				listItems[i].set_Hp(nNow);
				break;
			}
		}
	}

	public void set_MaxHp(int _maxHp, ComponentController con)
	{
		for (int i = 0; i < listItems.Count; i++)
		{
			// Unlike the other lookups, this one skips null entries.
			if(listItems[i] == null)
				continue;
			if (listItems[i].pHero == con)
			{				
				listItems[i].set_MaxHp(_maxHp);
				break;
			}
		}
	}
	#endregion

}
