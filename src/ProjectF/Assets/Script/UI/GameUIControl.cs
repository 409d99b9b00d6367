/*
 * Routes battle UI calls from other game code to one of three screens: the raid battle UI, the
 * user battle UI, or the default in-game UI. Most calls check BattleManager.instance's bRaidBattle
 * flag first, then bUserBattle, and fall back to inGameUI. Some calls skip this check and always
 * go to one screen. The three screens arrive through write-only properties and must be assigned
 * before any call that goes to them. The class also keeps a cache of named, empty GameObjects
 * parented under InGameObj.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameUIControl : MonoBehaviour {

	public Transform InGameObj;

	InGameUI inGameUI;
	UserBattleUI userBattleUI;
	RaidBattleUI raidBattleUI;

	/// <summary>
	/// Maps each name passed to addInGameObj to the GameObject created for it, so a name gets only
	/// one object.
	/// </summary>
	Dictionary<string, GameObject> inGameObjList = new Dictionary<string, GameObject>();

	void Start()
	{
	}

	/// <summary>
	/// Only the null guards in setFaceUIState and update_BossHp protect against a screen that was
	/// never assigned.
	/// </summary>
	public InGameUI setInGameUI
	{
		set{ this.inGameUI = value;}
	}
	public UserBattleUI setUserBattleUI
	{
		set{ this.userBattleUI = value;}
	}
	public RaidBattleUI setRaidBattleUI
	{
		set{ this.raidBattleUI = value;}
	}

	/// <summary>
	/// Creates a GameObject only the first time a name is seen. Later calls with the same name
	/// return the cached object, even if it has since been destroyed or moved to another parent.
	/// </summary>
	public GameObject addInGameObj(string objName)
	{
		GameObject newGameObj = null;

		if(inGameObjList.ContainsKey(objName) == false)
		{
			newGameObj = new GameObject(objName);
			newGameObj.transform.parent = this.InGameObj;

			inGameObjList.Add(objName, newGameObj);
		}


		return inGameObjList[objName];
	}
		
	/// <summary>
	/// Acts only in user battle mode. In any other mode the call does nothing.
	/// </summary>
	public void set_Active(bool _bActive)
	{
		if(BattleManager.instance.bUserBattle)
			userBattleUI.gameObject.SetActive(_bActive);
	}

	/// <summary>
	/// Raid is checked before user battle, so the raid screen gets the call when both flags are
	/// set.
	/// </summary>
	public void set_Die(bool bDie,ComponentController con)
	{
		if(BattleManager.instance.bRaidBattle)
			raidBattleUI.set_Die(bDie,con);
		else if(BattleManager.instance.bUserBattle)
			userBattleUI.set_Die(bDie,con);
		else
			inGameUI.set_Die(bDie, con);
	}

	public void use_UnitSkill(ComponentController con)
	{
		if(BattleManager.instance.bRaidBattle)
			raidBattleUI.use_UnitSkill(con);
		else if(BattleManager.instance.bUserBattle)
			userBattleUI.use_UnitSkill(con);
		else
			inGameUI.use_UnitSkill(con);
	}
	/// <summary>
	/// Checks only bUserBattle, so raid mode falls through to inGameUI.
	/// </summary>
	public void use_unitLeaderComboSkill()
	{
		if(BattleManager.instance.bUserBattle)
			userBattleUI.use_unitLeaderComboSkill();
		else
			inGameUI.use_unitLeaderComboSkill();
	}

	public void set_Hp(int nNow, ComponentController con)
	{
		if(BattleManager.instance.bRaidBattle)
			raidBattleUI.set_Hp(nNow,con);
		else if(BattleManager.instance.bUserBattle)
			userBattleUI.set_Hp(nNow,con);
		else
			inGameUI.set_Hp(nNow,con);
	}

    /// <summary>
    /// Always goes to userBattleUI, whatever the battle mode. Hero sets the player's bar, and every
    /// other team value sets the enemy bar.
    /// </summary>
    public void set_TeamHP( int maxHp, TeamType teamType )
    {
        if( teamType == TeamType.Hero )
        {
            userBattleUI.myInfo.set_MaxHp( maxHp );
        }
        else
        {
            userBattleUI.enemyInfo.set_MaxHp( maxHp );
        }
    }

    public void update_TeamHp( int totalHp, TeamType teamType )
    {
        if ( teamType == TeamType.Hero )
        {
            userBattleUI.myInfo.update_Hp( totalHp );
        }
        else
        {
            userBattleUI.enemyInfo.update_Hp( totalHp );
        }
    }			

	public void active_OutUI(bool bActive)
	{
		this.inGameUI.backButton.gameObject.SetActive(bActive);
	}

	public void set_TutoBtnMainUnitSkill()
	{
	}
	/// <summary>
	/// Sets the same lock flag on every skill item in inGameUI.listItems.
	/// </summary>
	public void lock_UnitSkill(bool bLock)
	{
		for(int i = 0; i < inGameUI.listItems.Count; i++)
		{
			inGameUI.listItems[i].bLock=bLock;
		}
	}
	public void active_MainUnitSkill( bool bActive )
	{
		inGameUI.mainUnitSkillButton.gameObject.SetActive(bActive); 
	}
	public void set_MaxHp(int maxHp, ComponentController con)
	{
		if(BattleManager.instance.bRaidBattle)
			raidBattleUI.set_MaxHp(maxHp, con);
		else if(BattleManager.instance.bUserBattle)
			userBattleUI.set_MaxHp(maxHp, con);
		else
			inGameUI.set_MaxHp(maxHp, con);
	}
	public void set_UserInfo( BattleUserData userData, TeamType team )
	{
		userBattleUI.set_UserInfo( userData, team );
	}
	public void set_RevivalIcon(bool bMake)
	{
		this.inGameUI.make_RevivalIcon(bMake);
	}
	public void set_revivalUnit(ComponentController con)
	{
		this.inGameUI.revival_Unit(con);
	}

	public void reset_UnitSkill(ComponentController con)
	{
		this.inGameUI.reset_UnitSkill(con);
	}

	public void reset_MainUnitSkill()
	{
		this.inGameUI.set_ActiveMainUnitSkillBtn(true);
	}

	/// <summary>
	/// In the default mode the face icon is also reset, which the other two screens do not do.
	/// </summary>
	public void initBottomUI()
	{
		if(BattleManager.instance.bRaidBattle)
			raidBattleUI.initBotUI();
		else if(BattleManager.instance.bUserBattle)
			userBattleUI.initBotUI();
		else
		{
			inGameUI.initBotUI();
			inGameUI.faceIconUI.init_Face();
		}
	}

	public void selectUnit(ComponentController con)
	{
		if(BattleManager.instance.bRaidBattle)
			raidBattleUI.selectUnit( con );
		else if(BattleManager.instance.bUserBattle)
			userBattleUI.selectUnit( con );
		else
			inGameUI.selectUnit( con );
	}

	/// <summary>
	/// The face icon exists only on inGameUI. When inGameUI is not assigned, the call is logged in
	/// red and ignored, and state values without a case do nothing.
	/// </summary>
	public void setFaceUIState(FaceUIState state)
	{
		if(inGameUI == null)
		{
			Debug.Log(TextData.Red("setFaceUIState Call UserBattle?!:"+state));
			return;
		}
		switch(state)
		{
		case FaceUIState.Init:
			inGameUI.faceIconUI.init_Face();
			break;
		case FaceUIState.Bomb:
			inGameUI.faceIconUI.set_HitFace();
			break;
		case FaceUIState.Win:
			inGameUI.faceIconUI.set_WinFace();
			break;
		case FaceUIState.Lose:
			inGameUI.faceIconUI.set_LoseFace();
			break;
		}
	}

	public void getItemEffect(ItemType type)
	{
		inGameUI.set_IconAni(type);
	}

	public Vector3 getItemIconPos(ItemType type)
	{
		return inGameUI.get_IconPos(type);
	}
	/// <summary>
	/// Gold updates the gold text. Unit and Enchant both update the box text, and any other item
	/// type is ignored.
	/// </summary>
	public void set_ItemText(ItemType type, int nTxt)
	{
		if(type == ItemType.Gold)
		{
			inGameUI.set_GoldText(nTxt);
		}
		else if(type == ItemType.Unit || type == ItemType.Enchant)
		{
			inGameUI.set_BoxText(nTxt);
		}
	}

	public void set_HideFriendTime(bool bHide)
	{
		inGameUI.friendTimeText.gameObject.SetActive(!bHide);

	}
	/// <summary>
	/// Negative time is clamped to 0. The gauge fills as time runs down from 30, so time 15 gives
	/// 0.5, and the text drops the fraction (7.8 shows "7").
	/// </summary>
	public void set_FriendTimeText(float time)
	{
		if(time < 0.0f)
			time = 0.0f;
	
		inGameUI.friendUnitTimeGauge.Value = 1.0f - time / 30.0f;
		inGameUI.friendTimeText.text = ((int)time).ToString();
	}
	/// <summary>
	/// The progress bar exists only in the default mode, so both battle modes return early.
	/// </summary>
	public void updateProgressBar(float _value)
	{
		if(BattleManager.instance.bUserBattle)
			return;

		if(BattleManager.instance.bRaidBattle)
			return;
		
		inGameUI.updateProgressBar(_value);
	}

	/// <summary>
	/// Ignored outside raid mode.
	/// </summary>
	public void set_RoomMaster(bool bRoomMaster)
	{
		if(!BattleManager.instance.bRaidBattle)
			return;

		raidBattleUI.set_RoomMaster(bRoomMaster);
	}

	/// <summary>
	/// Null-checked, so it does nothing before a raid screen is assigned.
	/// </summary>
	public void update_BossHp(int currentHp)
	{
		if(raidBattleUI != null)
			raidBattleUI.raidBossInfoUI.update_Hp(currentHp);
	}

	public void set_RaidBossInfo(int _tableID, string _bossName, int _maxHp)
	{
		raidBattleUI.raidBossInfoUI.set_BossInfo(_tableID, _bossName, _maxHp);
	}

}
