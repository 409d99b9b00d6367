// UIManager's screen ids (value = index into UIManager.m_UIObjectArr), UI kinds and top bar layouts.
public enum UI_InfoType
{
	/// <summary>
	/// Values count from 0 in declaration order, so inserting or moving a name shifts every id
	/// after it and its UIManager.m_UIObjectArr slot; Lobby_Menu is 0.
	/// </summary>
	Lobby_Menu,				// K_UI/LobbyUI_3D
	Unit_Main,				// K_UI/UnitUI/HeroUI
	Unit_EvolutionUI,		// K_UI/UnitUI/HeroEvolution
	Unit_InfoPopup,			// K_UI/UnitUI/UnitInfoPopup
	Unit_SumResultUI,
	BrkLimResultUI,
	UnitBrkLimResultUI,
	Unit_InfoFresh,			// K_UI/UnitUI/FreshUnitInfoUI
	UnitEnchantResultUI,
	UnitJinhwa_UI,
	UnitRandLeveupUpUI,
	Unit_BookUI,
	Unit_SumFreshInfoUI,	// K_UI/UnitUI/SumFreshUnitInfoUI
	RaidRoomUI,
	RaidEnterUI,
	RaidRoomMakerUI,
	RaidResultUI,
	RaidResultCardOpenUI,
	MissionList_Mission,	// K_UI/MissionUI/MissionListUI
	RandUnit_Shop,
	UnitBuy_Shop,
	CashBuy_Shop,
	GoldBuy_Shop,
	SHOP_CARD_EFFECT,		// K_UI/ShopUI/GameBlingBuyEffect
	SHOP_PRIMIUM_EFFECT,	// K_UI/ShopUI/PrimiumGatchaEffect
	Battle_UserList,
	Battle_RecordUI,
	UserBattleInfo,			// K_UI/BattleUI/BattleRankInfoPopup
	Item_Main,
	Item_Set,				// K_UI/ItemUI/ItemSetUI (party units)
	/// <summary>
	/// Item_Set and Item_SetUnit are two ids for the same prefab: one for the party's units, one
	/// for a single unit.
	/// </summary>
	Item_SetUnit,			// K_UI/ItemUI/ItemSetUI (one unit)
	Item_GetResultUI,
	Friend_Main,
	FriendInfoUI,
	FriendUnitInfoPopup,
	POST_MAIN,
	OPTION_MAIN,
	HELP_MAIN,
	StageEnterUI,
	/// <summary>
	/// Index 39, the screen opened before a stage to pick a help unit.
	/// </summary>
	SelectHelpUnitUI,
	InGame_SelectItem,		// K_UI/InGameUI/BattleResultSelectItem
	InGame_ResultDice,
	InGame_Continue,
	InGame_ResultClear,
	InGame_ResultLose,
	InGame_GetItem,
	StageClearUI,
	NewUnitInfoUIManager,
	UserBattleUI,
	UserBattle_RoundStart,
	UserBattle_Win,
	UserBattle_Lose,
	RaidBattleUI,
	Raid_ResultClear,
	Raid_ResultLose,
	UnitEffect_Black,
	UnitEffect_Blue,
	UnitEffect_Gold,
	DAY_DUNGEON,
	DungeonEnterUI,
	Map_WorldMapUI,
	Event_UI,
	/// <summary>
	/// Index 62.
	/// </summary>
	TitleUI,
	MonFPRankUI,			// K_UI/RankUI/RankMainUI
	GuildMainUI,
	/// <summary>
	/// GuildRankInfoPopup is index 65; the older screens below continue from 66 (Unit_MenuUI).
	/// </summary>
	GuildRankInfoPopup,
	// older screens under UnitUI/, Shop/, Mission/, EnchantCube/, Popup/
	Unit_MenuUI, Unit_InvenInfo, Unit_InfoUI, Unit_FreshInfoUI, Unit_BookInfoUI, Unit_PartyUI, Unit_InvenSelect,
	Unit_InvenEvolution, Unit_EvolutionSelect, Unit_Book, Unit_InvenHave, Unit_ReinforceResult, Unit_InvenReinforce,
	Unit_InvenLevelUp, Unit_LevelUpSelect, Unit_LevelUpSelMat, Unit_ReinforceConsumeSel, Unit_LevelUpResult, Unit_EvolutionResult,
	Shop_Menu, Shop_UnitGatcha, Shop_CashList, Shop_DiamondList, Shop_GoldList, Shop_ActPwList,
	Mission_Menu, Mission_SingleList, Mission_GuildList, Mission_UnitSetList,
	Cube_InfoPopup, Cube_MaterialSelect, Cube_Result, Cube_Inven,
	Stage_Popup,
	/// <summary>
	/// InGameUI is index 100, and the last entry, UnitSkillViewUI, is 103, so m_UIObjectArr needs
	/// at least 104 slots.
	/// </summary>
	InGameUI,				// K_UI/InGameUI/InGameUI_Normal
	MainUnitExpUpPopUp,
	StageClearGiftListUI,
	UnitSkillViewUI,
}

public enum UI_Type
{
	/// <summary>
	/// Stored with the screen's id by UIBase.set_BaseData.
	/// </summary>
	TitleUI, LobbyUI, MenuUI, ItemUI, MapUI, ResultUI, GameUI,
}

public enum TopUIType
{
	/// <summary>
	/// LobbyMenuUI sets Default each time the lobby is shown again.
	/// </summary>
	Default, Cash_Gold, Cash_Water, Cash_Gold_Water_AcPt, Cash_Gold_Blk_Silver, Blk_Acpt, Water_Silver, UserInfo, Chatting, UserBattleChatting,
}
