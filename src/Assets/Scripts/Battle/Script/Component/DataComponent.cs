/*
 * Holds a unit's battle stats. It copies the source UnitData into adjusted fields (attack, move
 * speed, balanced attack speed, max HP), serves lookups by UnitDataType, applies HP changes with
 * clamping, and picks skill-condition values by team, unit type and stage mode. Attack damage and
 * max HP are written only through setters that check and renew a checksum built from their text
 * form. set_UnitData must run before any getter that reads unitData, and raid packets overwrite HP
 * directly.
 */
using UnityEngine;

public class DataComponent : ComponentBase
{
    private UnitData unitData;
    private UnitTableData unitDataTable;
    private GameObject m_Owner;
    private TeamType m_TeamType = 0;

    private bool m_bFriend = false;
    private bool m_bUser = false;
    private CharacterController m_CharCon;

    private float unitRadius;

    private float m_AttackDamage;
    private int m_MaxHp;

    private float moveSpeed;
    private float attackSpeed;

    /// <summary>
    /// Checksum holder shared by the attackDamage and maxHp setters and by CheckDataValidation.
    /// </summary>
    private MemoryCheck memcheck = new MemoryCheck();

    public DataComponent(ComponentController _con)
        : base(_con)
    {
    }

    private float attackDamage
    {
        set
        {
            // The stored checksum is checked against the values before the write, and a new one is
            // stored from the values after it.
            memcheck.GetCheckSumErrCheck(CheckData());

            m_AttackDamage = value;

            memcheck.SetCheckSum(CheckData());
        }
        get
        {
            return m_AttackDamage;
        }
    }

    private int maxHp
    {
        set
        {
            memcheck.GetCheckSumErrCheck(CheckData());

            m_MaxHp = value;

            memcheck.SetCheckSum(CheckData());
        }
        get { return m_MaxHp; }
    }

    public bool bFriend { get { return m_bFriend; } }
    public bool bUser { get { return m_bUser; } }


    public override void init()
    {
        m_Owner = controller.get_Obj();
        // The radius is scaled by the x scale, e.g. radius 0.5 at scale 2 gives 1.
        set_UnitRadius(m_Owner.GetComponent<CharacterController>().radius * m_Owner.transform.localScale.x);
        m_CharCon = m_Owner.GetComponent<CharacterController>();
        comType = ComponentType.DataComponent;
    }

    public override void destroy()
    {
    }

    public void set_UnitData(UnitData unit, UnitTableData table, TeamType _teamType)
    {
		// In a non-user battle, Tower trial boss monsters get the very hard HP increase before the
		// shared overload copies stats, so the copy is made from the adjusted unit.
		if( BattleManager.instance.bUserBattle == false && _teamType == TeamType.Monster
           && unit.unitType == UnitType.Boss
			&& GameData.SelectStageMode == (int)StageMode.TRIAL_OF_TOWER
			)
		{
			unit.setVeryHardBossHpUp(GameData.VeryHardModeBossHP);
		}
		
        // The friend and user flags stay false on this path.
        set_UnitData(unit, table, _teamType, false, false);
    }

    public void set_UnitData(UnitData unit, UnitTableData table, TeamType _teamType, bool _bFriend, bool _bUser)
    {
        unitData = unit;
        unitDataTable = table;
        m_TeamType = _teamType;

        attackDamage = unitData.attack;

        attackSpeed = unitData.attackDelay;

        // attackDelay is passed through balance_AttackSpeed before it is stored, while get_OriData
        // still returns the raw value.
        attackSpeed = balance_AttackSpeed(attackSpeed);

        moveSpeed = unitData.moveSpeed;

        maxHp = unitData.maxHp;

        m_bUser = _bUser;
        m_bFriend = _bFriend;
    }

    public void set_MapData(float wid, float hei, Vector3 wallPos, Vector3 spawnPos)
    {
    }

    public void set_UnitRadius(float radius)
    {
        unitRadius = radius;
    }

    public void set_MinHp(int damage)
    {
        // HP floors at 0. Negative damage raises HP with no upper clamp here.
        unitData.hp -= damage;
        if (unitData.hp < 0)
            unitData.hp = 0;
    }

    public void set_AddHp(int add)
    {
        unitData.hp += add;
        // The ceiling is the checksummed maxHp copy, not unitData.maxHp.
        if (unitData.hp > maxHp)
            unitData.hp = maxHp;
    }

    public override CharacterController get_CharacterCon()
    {
        return m_CharCon;
    }

    public override UnitTableData get_UnitTable()
    {
        return unitDataTable;
    }

    public override TeamType get_TeamType()
    {
        return m_TeamType;
    }

    public override Att get_UnitAtt()
    {
        return unitData.unitAtt;
    }

    public override UnitAttackType get_UnitAttackType()
    {
        return unitData.unitAttackType;
    }

    public ItemData[] get_DropItem()
    {
        return unitData.dropItemArr;
    }

    /// <summary>
    /// Only attack damage, move speed and attack speed can be reset. Other types log an error and
    /// change nothing.
    /// </summary>
    public void reset_UnitData(UnitDataType type, float data)
    {
        switch (type)
        {
            case UnitDataType.AttackDamage:
                attackDamage = data;
                break;
            case UnitDataType.MoveSpeed:
                moveSpeed = data;
                break;
            case UnitDataType.AttackSpeed:
                {
					// The value is balanced first, then floored at 0.05, then pushed to the
					// controller's attack delay. Move speed changes are not passed to the
					// controller here.
					data = balance_AttackSpeed(data);
                    if (data < 0.05f)
                        data = 0.05f;

                    attackSpeed = data;

                    controller.set_AttackDelay(attackSpeed);
                    break;
                }
            default:
                Debug.LogError("reset_Data : Unkown UnitDataType:" + type + "   !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                break;
        }
    }

    private float balance_AttackSpeed(float attackSpeed)
    {
        // Treats the value as a rate and its inverse as a time, and times above 2.3 keep only half
        // their excess. E.g. 0.25 gives 4, which becomes 3.15, returning about 0.317. A value
        // whose time is 2.3 or less, such as 0.5, comes back unchanged. An input of 0 gives an
        // infinite time and returns 0.
        float attackTime = 1 / attackSpeed;
        float returnValue = attackSpeed;

        if( attackTime > 2.3f)
		{
            attackTime = (attackTime - 2.3f) * 0.5f + 2.3f;
            returnValue = 1/ attackTime ;
		}

        return returnValue;
    }

    /// <summary>
    /// Returns the raw UnitData values, unlike get_UnitData, which returns the adjusted copies for
    /// attack damage, move speed, attack speed and max HP. Unknown types log and return 0.
    /// </summary>
    public float get_OriData(UnitDataType type)
    {
        float returnValue = 0;

        switch (type)
        {
            case UnitDataType.AttackDamage:
                returnValue = unitData.attack;
                break;
            case UnitDataType.MoveSpeed:
                returnValue = unitData.moveSpeed;
                break;
            case UnitDataType.AttackSpeed:
                returnValue = unitData.attackDelay;
                break;
            default:
                Debug.LogError("get_OriData :  Unknown UnitDataType:" + type);
                break;
        }

        return returnValue;
    }

    public override HeroAIType get_HeroAI()
    {
        return unitData.heroAIType;
    }

    public MonAIType get_MonAI()
    {
        return unitData.monAIType;
    }

    public override float get_UnitHpPer()
    {
        float returnValue = 0;

        // Percentage from current HP and unitData.maxHp, not the checksummed copy, e.g. 50 of 200
        // gives 25.
        returnValue = (float)unitData.hp / (float)unitData.maxHp * 100;

        return returnValue;
    }

    public override UnitData get_UnitData()
    {
        return unitData;
    }

    public override float get_UnitData(UnitDataType type)
    {
        float returnValue = 0;
        // Unknown types log an error and yield 0, which a caller cannot tell apart from a real 0.
        switch (type)
        {
            case UnitDataType.SkillLevel:
                returnValue = unitData.skillLevel;
                break;
            case UnitDataType.AttackDamage:
                returnValue = attackDamage;
                break;
            case UnitDataType.MoveSpeed:
                returnValue = moveSpeed;
                break;
            case UnitDataType.AttackSpeed:
                returnValue = attackSpeed;
                break;
            case UnitDataType.Hp:
                // Current HP lives only in unitData, so set_MinHp, set_AddHp and the raid handlers
                // all show up here.
                returnValue = unitData.hp;
                break;
            case UnitDataType.MaxHp:
                returnValue = maxHp;
                break;
            case UnitDataType.SkillID:
                returnValue = unitData.skillIndex;
                break;
            case UnitDataType.SkillDelay:
                returnValue = unitData.skillDelay;
                break;
            case UnitDataType.Range:
                returnValue = unitData.range;
                break;
            case UnitDataType.TableID:
                returnValue = unitData.tableID;
                break;
            case UnitDataType.Cri:
                returnValue = unitData.cri;
                break;
            case UnitDataType.Resist:
                returnValue = unitData.resist;
                break;
            case UnitDataType.Defence:
                returnValue = unitData.defence;
                break;
            case UnitDataType.SkillDamage:
                returnValue = unitData.skillDamage;
                break;
            case UnitDataType.Index:
                returnValue = unitData.unitIndex;
                break;
            default:
                Debug.LogError("get_UnitData :  Unknown UnitDataType:" + type);
                break;
        }
        return returnValue;
    }

    public override SkillCondiTargetType get_SkillCondiTargetType()
    {
        return unitData.skillCondiTargetType;
    }

    public override SkillCondiType get_SkillCondiType()
    {
        return unitData.skillCondiType;
    }

    public override float get_SkillCondiValue()
    {
        // Heroes and every unit in a user battle use the rank value.
        if (BattleManager.instance.bUserBattle == true || this.get_TeamType() == TeamType.Hero)
        {
            return unitData.rankSkillCondiValue;
        }
        else if (this.get_TeamType() == TeamType.Monster)
        {
            // Boss and special monsters use the rank value in every stage mode.
            if ( unitData.unitType == UnitType.Boss || unitData.unitType == UnitType.Special)
            {
                return unitData.rankSkillCondiValue;
            }
            else
            {
                // Ordinary monsters with CheckAttackPer get +7 in hard mode, +10 in very hard mode
                // and the rank value in Tower trial. Every other case, including other stage
                // modes, skill types and team types, falls through to the base value plus 5.
                if( unitData.skillCondiType == SkillCondiType.CheckAttackPer)
                {
                    if(GameData.SelectStageMode == (int)StageMode.HARD)
                        return unitData.skillCondiValue + 7;
                    else if(GameData.SelectStageMode == (int)StageMode.VERY_HARD)
                        return unitData.skillCondiValue + 10;
                    else if(GameData.SelectStageMode == (int)StageMode.TRIAL_OF_TOWER)
                        return unitData.rankSkillCondiValue;
                }
            }
        }

        return unitData.skillCondiValue + 5;
    }

    public override float get_UnitRadius()
    {
        return unitRadius;
    }

    public override void Update()
    {
    }
	
	private string CheckData()
    {
        // Reads the backing fields directly so that building the string does not trigger the
        // setters' checks.
        string calcString =
            System.Convert.ToString(m_AttackDamage) +
            System.Convert.ToString(m_MaxHp);

        return calcString;
    }

    public override void CheckDataValidation()
    {
        // Repeats the setters' pre-write check without changing any value.
        memcheck.GetCheckSumErrCheck(CheckData());
    }

    public override void ReceiveRaidData(RaidPacketData data)
    {
        // Raid HP is taken as sent, with no clamping, and the HP gauge is refreshed afterwards.
        unitData.hp = data.currentHp;
        controller.Update_HpGage();
    }

    public override void ReceiveRaidBossData(bool bRoomMaster, RaidBossPacket data)
    {
        unitData.hp = data.Hp;
        // Reaching 0 or below kills the unit. The log line fires only for the local player's unit.
        if(unitData.hp <= 0)
        {
            if(RaidManager.instance.MyUnitIndex == controller.raidIndex )
                UnityEngine.Debug.LogError("My Unit ReceiveRaidBossData set_UnitDie Call");

            controller.set_UnitDie();
        }

    }

}
