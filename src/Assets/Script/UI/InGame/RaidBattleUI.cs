/*
 * Drives the raid battle HUD. Awake registers it with m_pGameUI. Update rewrites the
 * remaining-time text whenever the whole seconds of BattleManager.raidRunTime change. initBotUI
 * builds one UnitSkillListItem per hero, parented to the slot given by the hero's raidIndex. The
 * per-unit methods (die, skill use, reset, hp) pass each call to the first item whose pHero is the
 * given controller, and do nothing if none matches. Builds with GameData.ProductVersion false also
 * show the fps and room master objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidBattleUI : UIBase 
{
	#region variable
	public RaidBossInfoUI raidBossInfoUI;

	public GameObject roomMasterInfo;

	List<UnitSkillListItem> listItems = new List<UnitSkillListItem>();

	public GameObject listItemBackObj;
	public Transform[] listItemParents;

	public tk2dTextMesh leftTimeText;
	/// <summary>
	/// This holds the whole elapsed seconds last shown, not the time left.
	/// </summary>
	int nleftTime;

	private bool bEnd;
	GameObject timeOverEffect;

	public GameObject fps;
	#endregion

	#region public methods
	void Awake()
	{
		UIManager.instance.m_pGameUI.setRaidBattleUI = this;
	}
	
	void Start()
	{
		if( !GameData.ProductVersion )
		{
			fps.SetActive(true);
			roomMasterInfo.SetActive(true);
		}
	}

	public override void BringIn ()
	{
		base.BringIn ();

		Debug.Log("RaidBattleUI BringIn");

		TimeManager.instance.set_TimeState (TimeState.Normal);

		UIManager.instance.SetTopUserKind (TopUIType.UserBattleChatting);

		// Starting at 0 makes the first text show the full limit. Update then redraws when the
		// truncated runtime differs.
		nleftTime = 0;

		set_RaidTimeText ();		
	}

	private void set_RaidTimeText()
	{
		int remainSec = 0;

		// The limit is 90s plus 30s per raidEndSkillCnt; for example, a count of 1 with 45s
		// elapsed gives 75, shown as "1:15".
		remainSec = (int)(90 + 30 * BattleManager.instance.raidEndSkillCnt) - nleftTime;

		leftTimeText.text = get_TimeText (remainSec);

		leftTimeText.Commit ();

		// The null check creates the time-over effect only once, as a child of this HUD.
		if(BattleManager.instance.raidEndSkillCnt > 0 && timeOverEffect == null)
		{
			timeOverEffect = Instantiate( Resources.Load("Effect_Kakao/damage/RaidTimeOverEffect") ) as GameObject;
			timeOverEffect.transform.parent = transform;
		}
	}

	string get_TimeText(int sec)
	{
		// Minutes are left unpadded and seconds are padded to two digits; for example, 125 gives
		// "2:05".
		string minu = (sec / 60).ToString ();
		int secRest = (sec % 60);
		string secStr = secRest.ToString ();

		if(secRest < 10)
			secStr = "0" + secRest;

		string timeText = minu + ":" + secStr;

		return timeText;
	}

	void Update()
	{
		// Comparing truncated seconds redraws the text once per second instead of every frame.
		if(nleftTime != (int)BattleManager.instance.raidRunTime)
		{
			nleftTime = (int)BattleManager.instance.raidRunTime;
			set_RaidTimeText();
		}
	}

	bool check_BattleState()
	{
		if(BattleManager.instance.battleState == BattleState.RaidBattle )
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
		for(int i=0; i < listItems.Count; i++)
		{
			listItems[i].selectUnit(con);
		}
	}

	void backUI()
	{
	}

	public override void backPopUp ()
	{
		base.backPopUp ();

		for(int i=0; i<listItems.Count; i++)
		{
			listItems[i].Release();
		}

		TimeManager.instance.set_TimeState (TimeState.Normal);
	}
	#endregion

	#region private methods
	private bool isBattleState()
	{
		if(BattleManager.instance.battleState == BattleState.RaidBattle)
		{
			return true;
		}
		else
		{
			return false;	
		}
	}
	
	public void DownMagicCard()
	{
		// 마법카드 내려옴.
		Vector3 pos = new Vector3(-252f, -130f, -0.1f);
		// Card i moves to x = -252 + 126*i, so card 4 ends at 252.
		float gap = 126f;

		for(int i=0; i<listItems.Count; i++)
		{
			AnimatePosition.Do( listItems[i].gameObject, EZAnimation.ANIM_MODE.To, pos + new Vector3( gap*i, 0, 0 ), EZAnimation.spring, 0.5f, 0f, null);
		}
	}

	public void removeMagicCard()
	{
		for(int i=0; i<listItems.Count; i++)
		{
			Destroy(listItems[i].gameObject);
		}
		listItems.Clear();
	}

	private GameObject makeListItem(int i,string listItemPath)
	{
		GameObject itemObj	= Instantiate ( Resources.Load(listItemPath) ) as GameObject;
		// The slot index is appended to the object name.
		itemObj.name 		+= i; 
		itemObj.transform.parent = listItemParents[i];
		itemObj.transform.localScale = Vector3.one;
		itemObj.transform.localPosition = Vector3.zero;
		
		return itemObj;
	}

	public void initBotUI()
	{
		// The list is built once. removeMagicCard empties it, which lets this run again.
		if(listItems.Count>0)
			return;

		int i = 0;
		UnitController unit = null;

		int myUnitIndex = 2;
		// Slot 2's scale and position are swapped with the player's own slot, so the player's unit
		// appears where slot 2 was.
		if(RaidManager.instance.MyUnitIndex != myUnitIndex)
		{
			Vector3 tmpScale = listItemParents[ RaidManager.instance.MyUnitIndex ].localScale;
			Vector3 tmpPos = listItemParents[ RaidManager.instance.MyUnitIndex ].localPosition;
			listItemParents[ RaidManager.instance.MyUnitIndex ].localScale = listItemParents[ myUnitIndex ].localScale;
			listItemParents[ RaidManager.instance.MyUnitIndex ].localPosition = listItemParents[ myUnitIndex ].localPosition;

			listItemParents[ myUnitIndex ].localScale = tmpScale;
			listItemParents[ myUnitIndex ].localPosition = tmpPos;
		}

		GameObject obj = null;

		for(i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
		{
			unit = UnitManager.instance.heroUnitList[i];
			
			if (unit != null)
			{
				// The parent slot comes from raidIndex, not from the loop index.
				obj = makeListItem(unit.raidIndex, "K_UI/ListItem/InGameUnitIconObj");
				UnitSkillListItem itemList = obj.GetComponent<UnitSkillListItem>();
				itemList.set_UnitSkill(unit, unit.raidIndex);
				listItems.Add(itemList);

				// Units with a SkillID of 0 or less get a disabled skill button.
				if (unit.get_UnitData(UnitDataType.SkillID) <= 0)
				{
					itemList.SkillBtn.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Builds the digits from right to left and adds a comma before every fourth digit. For
	/// example, 1234567 gives ",567", then ",234,567", then "1,234,567".
	/// </summary>
	public string convert_NumToString(int num)
	{
		string numStr = null;
		int cnt = 1;

		if (num == 0)
		{
			return "0";
		}

		while (true)
		{
			int up = num / 10;
			int down = num % 10;
			numStr = down + numStr;

			if (up == 0)
				break; 

			if (cnt % 3 == 0)
				numStr = "," + numStr;

			num = up;
			cnt++;
		}

		return numStr;
	}
	public void set_Die( bool bDie, ComponentController con )
	{
		for(int i=0; i< listItems.Count; ++i)
		{
			if(listItems[i].pHero == con)
			{
				listItems[i].set_Die(bDie);
				return;
			}
		}
	}

	public void use_UnitSkill(ComponentController con)
	{
		for(int i=0; i< listItems.Count; ++i)
		{
			if(listItems[i].pHero == con)
			{
				listItems[i].use_UnitSkill();
				return;
			}
		}
	}

	public void use_unitLeaderComboSkill()
	{
		// Starting at 1 skips listItems[0], the first item added.
		for(int i= 1 ; i < listItems.Count; i++)
		{
			listItems[i].use_UnitSkill();
		}
	}

	public void reset_UnitSkill(ComponentController con)
	{
		for(int i=0; i< listItems.Count; ++i)
		{
			if(listItems[i].pHero == con)
			{
				listItems[i].reset_UnitSkill();
				return;
			}
		}
	}

	public void set_Hp(int nNow , ComponentController con)
	{
		for(int i=0; i< listItems.Count; ++i)
		{
			if(listItems[i].pHero == con)
			{
				listItems[i].set_Hp(nNow);
				return;
			}
		}
	}
	
	public void set_MaxHp(int _maxHp , ComponentController con)
	{
		for(int i=0; i< listItems.Count; ++i)
		{
			// Only this lookup skips null entries.
			if(listItems[i] == null)
				continue;
			
			if(listItems[i].pHero == con)
			{
				listItems[i].set_MaxHp(_maxHp);
				return;
			}
		}
	}

	public void set_RoomMaster(bool bRoomMaster)
	{
	}
	#endregion
}
