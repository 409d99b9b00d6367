/*
 * Abstract base for every unit component: it holds the owning controller, a unique ID taken from
 * that controller, and a type tag. Subclasses must supply init, Update and destroy. Every query
 * method returns a neutral default such as null, zero, false or None, so a subclass overrides only
 * the queries it can answer. Raid packet hooks do nothing unless overridden.
 */
using UnityEngine;

/// <summary>
/// 컴포넌트의 기본 구조체 입니다.
/// </summary>
public abstract class ComponentBase  {

	private ComponentController m_Controller;
	
	private ComponentType m_ComponentType;
	// 최초의 컴포넌트가 가지고 있는 ID 값입니다.
	private	int m_nUniqueID;
	
	
	public ComponentBase(ComponentController control)
	{
		m_Controller = control;
		// The ID is read once here, so the component keeps the value the controller gave at
		// construction time.
		m_nUniqueID = m_Controller.get_UniqueID();
	}
		
	
	public int uniqueID 
	{
		get
		{
			return m_nUniqueID;
		}
	}
	
	public ComponentController controller
	{
		get
		{
			return m_Controller;
		}
	}

	/// <summary>
	/// Subclasses assign this in init. ComponentChangeClass copies it when it is built, so it must
	/// already be set before a component is wrapped there.
	/// </summary>
	public ComponentType comType
	{
		get{return m_ComponentType;}
		set{m_ComponentType = value;}
	}
		
	public abstract void Update();
	public abstract void init();
	
	public virtual CharacterController get_CharacterCon()
	{
		return null;
	}
	
	public virtual float get_NavHeight () {
		return 0f;
	}
	
	/// <summary>
	/// 현재 타겟대상을 반환합니다.
	/// </summary>
	/// <returns>The target.</returns>
	public virtual ComponentController get_Target()
	{
		return null;
	}
	
	/// <summary>
	/// Unlike the other defaults this is not a None value: a component that doesn't override it
	/// reports the Hero team.
	/// </summary>
	public virtual TeamType get_TeamType()
	{
		return TeamType.Hero;
	}
	
	public virtual Att get_UnitAtt()
	{
		return Att.NONE;
	}
	
	public virtual UnitAttackType get_UnitAttackType()
	{
		return UnitAttackType.None;
	}

	public virtual UnitTableData get_UnitTable()
	{
		return null;
	}

	public virtual HeroAIType get_HeroAI()
	{
		return HeroAIType.NONE;
	}

	public virtual float get_UnitData(UnitDataType type)
	{
		return 0f;
	}

	public virtual UnitData get_UnitData()
	{
		return null;
	}

	public virtual float get_UnitHpPer()
	{
		return 0f;
	}

	public virtual float get_UnitRadius()
	{
		return 0f;
	}

	public virtual AniState get_AniState()
	{
		return AniState.None;
	}

	public virtual AIState get_AIState()
	{
		return AIState.None;
	}

	public virtual SkillCondiTargetType get_SkillCondiTargetType(){return SkillCondiTargetType.None;}

    public virtual SkillCondiType get_SkillCondiType() { return SkillCondiType.None; }

    public virtual float get_SkillCondiValue() { return 0.0f; }

	public virtual float get_CoolTime()
	{
		return 0.0f;
	}

	public virtual bool isDrawSkillArea()
	{
		return false;
	}

	public virtual bool check_AvailableAttack()
	{
		return false;
	}

	public virtual bool check_AvailableSkill()
	{
		return false;
	}
	
	public virtual bool check_AvailableMove()
	{
		return false;
	}

	public virtual void CheckDataValidation()
	{

	}

	public virtual RaidAIType get_RaidAIType()
	{
		return RaidAIType.None;
	}

	public virtual void ReceiveRaidData(RaidPacketData data)
	{

	}

	public virtual void ReceiveRaidBossData(bool bRoomMaster, RaidBossPacket data)
	{

	}

	public abstract void destroy();
}
