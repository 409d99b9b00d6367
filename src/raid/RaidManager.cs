/*
 * Holds raid room state and serialises raid battle packets. SetRoomUser parses the room packet
 * into room settings, boss data and up to five user slots, and records which slot is the local
 * player. During RaidBattle, SendGameData writes the local hero's data, damage values and boss
 * data into one length-prefixed buffer. ReceiveGameData reads the other players' hero data and the
 * boss state back into the unit and battle managers. The read and write order of each packet must
 * match the sender's layout field for field.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidManager
{
	public static RaidManager instance = new RaidManager();
	
	/// <summary>
	/// While true, raids cost stamina and GetPointCount returns 0.
	/// </summary>
	public static bool BetaGame = true;

	public int m_ConnectCount;
	private int m_MyUnitIndex;
	private int m_BossTableID = 0;
	public int RoomUserMaxCount = 2;
	/// <summary>
	/// One slot per user. Empty slots are null.
	/// </summary>
	private RaidUserData[] m_RoomUser = new RaidUserData[5];
	private int m_BossMaxHp;
	private int m_MapTableID;
	private RoomState m_roomState;
	private LEVEL m_level;

	public byte[] ChoiceArray = new byte[5];

	public RaidResult result;

	public bool NotBackKey;

	public RaidUserData[] RoomUser { get { return m_RoomUser; } }

	public int ConnectCount
	{
		get { return m_ConnectCount; }
	}

	public int MyUnitIndex
	{
		get { return m_MyUnitIndex; }
	}

	public int BossTableID
	{
		get { return m_BossTableID; }
	}

	public int BossMaxHp
	{
		get { return m_BossMaxHp; }
	}

	public int MapTableID
	{
		get { return m_MapTableID; }
	}

	public RoomState roomState
	{
		get { return m_roomState; }
		set { m_roomState = value; }
	}

	public LEVEL level
	{
		get { return m_level; }
		set { m_level = value; }
	}

	/// <summary>
	/// The boss skill level is the numeric value of the raid level.
	/// </summary>
	public int bossSkillLevel { get { return (int)level; } }

	//---------------------------------------------

	public NewStageData stgData;
	
	public MoneyType GetMoneyType()
	{
		if(BetaGame)
		{
			return MoneyType.Stamina;
		}

		return UserMain.instance.playerPoint(MoneyType.BOSS_TK) > 0 ? MoneyType.BOSS_TK : MoneyType.Stamina;
	}

	public int GetPointCount()
	{
		if(BetaGame)
		{
			return 0;
		}

		// Costs one boss ticket when the player has any, otherwise the stage's stamina cost.
		// stgData must be set.
		return UserMain.instance.playerPoint(MoneyType.BOSS_TK) > 0 ? 1 : stgData.useStamina;
	}

	public bool Check_RaidJoinLevel() { return Check_RaidJoinLevel(true); }
	public bool Check_RaidJoinLevel(bool _popupOpen)
	{
		// The raid level is used as an index into the join level table, and the leader's level
		// must be at least that value.
		int limitLv = DefineClass.RaidJoinLevelCut[(int)level];
		UnitData leader = UserMain.instance.GetLeaderData();

		bool result = leader.level >= limitLv;

		if (result == false)
		{
			if (_popupOpen)
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.RaidText[11], limitLv, leader.level, leader.unitUIName));
			return false;
		}
		else
			return true;
	}
	
	private bool check_BossMadgeState()
	{
		// True when there is no boss, the boss is dead, or the boss is in one of the listed
		// states.
		if (UnitManager.instance.monUnitList.Count <= 0)
			return true;
		if (!UnitManager.instance.monUnitList[0].check_UnitLive())
			return true;

		AIState aiState = UnitManager.instance.monUnitList[0].get_AIState();
		switch (aiState)
		{
			case AIState.STUN:
			case AIState.FEAR:
			case AIState.ANGRY:
			case AIState.GRAB:
			case AIState.PUSH:
			case AIState.BOSSCASTING:
			case AIState.BOSSSKILL:
				return true;
			default: return false;
		}
	}

	public byte ChoiceItem;

	public void SetRoomUser(byte[] _data)
	{
		int idx = 0;
		// Fields are read in a fixed order: max user count, room state byte, boss ID, boss max HP,
		// map ID, five boss skill indexes, player count, connect count, then one entry per player.
		NETPACKET.OutPutVariable(_data, ref idx, ref RoomUserMaxCount);
		byte state = 0;
		NETPACKET.OutPutVariable(_data, ref idx, ref state);
		roomState = (RoomState)state;
		NETPACKET.OutPutVariable(_data, ref idx, ref m_BossTableID);

		// In raid test mode, the boss and map IDs read from the packet are replaced with fixed
		// values.
		if(TestSetting.bRaidTest)
		{
			m_BossTableID = 10258;
		}

		NETPACKET.OutPutVariable(_data, ref idx, ref m_BossMaxHp);
		NETPACKET.OutPutVariable(_data, ref idx, ref m_MapTableID);

		if(TestSetting.bRaidTest)
		{
			m_MapTableID = 1001;
		}

		for(int i = 0; i <5; i++)
		{
			NETPACKET.OutPutVariable(_data, ref idx, ref BattleManager.instance.bossSkillIdxArr[i]);
		}

		int playerCount = 0;
		NETPACKET.OutPutVariable(_data, ref idx, ref playerCount);
		NETPACKET.OutPutVariable(_data, ref idx, ref m_ConnectCount);

		bool unitExist = false;

		// All slots are cleared first, so users missing from this packet do not linger.
		for(int i = 0; i < m_RoomUser.Length; i++)
		{
			m_RoomUser[i] = null;
		}

		// The count is clamped to the five slots. Entries past five are not read.
		if (playerCount > m_RoomUser.Length)
		{
			playerCount = m_RoomUser.Length;
		}

		for(int i = 0; i < playerCount; i++)
		{
			NETPACKET.OutPutVariable(_data, ref idx, ref unitExist);
			if(unitExist == false)
			{
				m_RoomUser[i]	= null;
				continue;
			}
			m_RoomUser[i]	= new RaidUserData();
			NETPACKET.OutPutVariable(_data, ref idx, ref m_RoomUser[i].UserID);
			m_RoomUser[i].SetData(_data, ref idx);
			// The local player is matched by nickname. If no slot matches, the previous
			// m_MyUnitIndex is kept.
			if(m_RoomUser[i].NickName == UserMain.instance.playerNickName)
			{
				m_MyUnitIndex	= i;
			}
		}

		RaidRoomUI.Refesh = true;
	}

	public void SendGameData(UnitController _unit)
	{
		if (BattleManager.instance.battleState != BattleState.RaidBattle)
			return;

		// With no unit given, the local player's raid hero is sent.
		if (_unit == null)
			_unit = UnitManager.instance.get_RaidHero(m_MyUnitIndex);
		byte[] dataBuffer = new byte[512];
		int idx = 0;

		int heroStartIdex = idx;
		int heroDataLength = 4;
		RaidPacketData _heroData = new RaidPacketData(_unit);
		// Writes a 0 placeholder, serialises the hero data, then rewrites the placeholder at the
		// saved start with the payload length minus the 4 reserved bytes. Example: a start of 0
		// and an end of 40 gives 36.
		NETPACKET.InPutByte(dataBuffer, ref idx, 0);
		_heroData.GetByteData(dataBuffer, ref idx);
		NETPACKET.InPutByte(dataBuffer, ref heroStartIdex, (idx - heroStartIdex) - heroDataLength);

		NETPACKET.InPutByte(dataBuffer, ref idx, BattleManager.instance.myDamage);
		NETPACKET.InPutByte(dataBuffer, ref idx, BattleManager.instance.madgeTime);


		RaidBossPacket _bossData = new RaidBossPacket(UnitManager.instance.monUnitList[0]);
		// Records the boss AI state from the packet just built.
		tempPreAIState = _bossData.AiState;

		int bossStartIdex = idx;
		int bossDataLength = 4;
		NETPACKET.InPutByte(dataBuffer, ref idx, 0);
		_bossData.GetByteData(dataBuffer, ref idx);
		NETPACKET.InPutByte(dataBuffer, ref bossStartIdex, (idx - bossStartIdex) - bossDataLength);

		// Trims the 512-byte buffer to the bytes actually written.
		byte[] data = NETPACKET.ArrayCopy(dataBuffer, idx);
		NetSockets.instance.RaidGameDataSend(data);
	}

	public void ReceiveGameData(byte[] _data)
	{
		if (BattleManager.instance.battleState != BattleState.RaidBattle)
			return;
		List<UnitController> heroUnitList = UnitManager.instance.heroUnitList;

		int idx = 0;
		int heroDataLength = 0;
		int bossDataLength = 0;
		int playerCount = 0;
		bool _bRoomMaster = false;

		// Read order: player count, room master flag, target index, boss HP, five skill counts,
		// then the boss block and one block per player.
		NETPACKET.OutPutVariable(_data, ref idx, ref playerCount);
		NETPACKET.OutPutVariable(_data, ref idx, ref _bRoomMaster);

		BattleManager.instance.bRoomMaster = _bRoomMaster;

		int _BossHP = 0;
		byte _raidTargetIndex = 0;
		byte[] _bossSkillCntArr = new byte[5];

		NETPACKET.OutPutVariable(_data, ref idx, ref _raidTargetIndex);
		NETPACKET.OutPutVariable(_data, ref idx, ref _BossHP);
		for (int i = 0; i < _bossSkillCntArr.Length; i++)
			NETPACKET.OutPutVariable(_data, ref idx, ref _bossSkillCntArr[i]);
		for (int i = 0; i < _bossSkillCntArr.Length; i++)
			BattleManager.instance.bossSkillCntArr[i] = _bossSkillCntArr[i];

		BattleManager.instance.raidTargetIndex = _raidTargetIndex;


		bossDataLength = 0;
		NETPACKET.OutPutVariable(_data, ref idx, ref bossDataLength);

		// The boss block is applied only when its length is positive. Its HP comes from the header
		// and its max HP from SetRoomUser.
		if (bossDataLength > 0)
		{
			RaidBossPacket _bossData = new RaidBossPacket(_data, ref idx);

			_bossData.set_HpData(_BossHP, m_BossMaxHp);
			UnitManager.instance.ReceiveRaidBossData(_bRoomMaster, _bossData);
			UIManager.instance.m_pGameUI.set_RoomMaster(_bRoomMaster);
		}

		for (int i = 0; i < playerCount; i++)
		{
			bool unitExist = false;
			NETPACKET.OutPutVariable(_data, ref idx, ref unitExist);
			if (unitExist)
			{
				heroDataLength = 0;
				NETPACKET.OutPutVariable(_data, ref idx, ref heroDataLength);
				if (heroDataLength > 0)
				{
					RaidPacketData _heroData = new RaidPacketData(_data, ref idx);
					UnitManager.instance.ReceiveRaidData(i, _heroData);
				}
			}
			else if (UnitManager.instance.get_RaidHero(i) != null &&
				UnitManager.instance.get_RaidHero(i).check_UnitLive())
			{
				UnitManager.instance.get_RaidHero(i).set_AIState(AIState.DIE);
				UnitManager.instance.get_RaidHero(i).set_UnitDie();
			}
		}
	}

	AIState tempPreAIState;
}
