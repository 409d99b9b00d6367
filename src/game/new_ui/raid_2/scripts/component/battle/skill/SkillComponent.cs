// A unit's skill: cool time, the cast's ready effect and skill frame (as AttackComponent does for the normal attack), area checks for the AI, area marker and skill text.
using UnityEngine;

/// <summary>
/// One unit's skill cast, driven from Update: set_Skill starts a cast, Update fires the ready
/// effect and the skill at their frames, and reset_Skill goes back to Wait.
/// </summary>
public class SkillComponent : ComponentBase
{
	protected SkillAttackData skillAtkData;
	protected SkillState state;
	protected int skillID;

	/// <summary>
	/// Seconds since the cast started, compared with frame numbers times 0.0333 s.
	/// </summary>
	protected float SkillFrameTime;
	/// <summary>
	/// Cool time in seconds, counting down to 0; the skill is available only at 0.
	/// </summary>
	protected float SkillDelayTime;
	protected float SkillAreaCheckAITime;
	/// <summary>
	/// Divides the frame times: at a speed of 2, frame 30 comes at about 0.5 s instead of 1 s.
	/// </summary>
	protected float attackAniSpeed = 1.0f;

	protected bool bUseReadyEffect;
	protected bool bUseSkill;
	protected bool bRunComboSkill;

	GameObject m_SkillArea;

	public SkillComponent(ComponentController _con) : base(_con)
	{
	}

	public override void init()
	{
		skillAtkData = controller.get_Obj().GetComponent<SkillAttackData>();
		skillID = (int)controller.get_UnitData(UnitDataType.SkillID);
		comType = ComponentType.SkillComponent;
		init_Skill();
	}

	/// <summary>
	/// A unit starts with the full SkillDelay, so it cannot cast until that much time has passed.
	/// </summary>
	public void init_Skill()
	{
		reset_Skill();
		SkillDelayTime = controller.get_UnitData(UnitDataType.SkillDelay);
		SkillAreaCheckAITime = 0f;
	}

	public void reset_Skill()
	{
		// Removes the SPAComponent a running cast may have added, so a reset mid-cast leaves no
		// special-attack movement behind.
		if (state == SkillState.RunSkill)
			controller.remove_ComponentInGame(ComponentType.SPAComponent);
		state = SkillState.Wait;
		SkillFrameTime = 0f;
		bUseReadyEffect = false;
		bUseSkill = false;
		bRunComboSkill = false;
	}

	public override void destroy()
	{
		draw_SkillArea(false);
	}

	public override void Update()
	{
		switch (state)
		{
		case SkillState.RunSkill:
			SkillFrameTime += Time.deltaTime;

			// The ready effect is skipped in the low option; ready types other than the two below
			// still count as done.
			if (!UserMain.instance.optionData.LowOption && !bUseReadyEffect && check_ReadyFrame(SkillFrameTime))
			{
				switch (skillAtkData.readyEffectType)
				{
				case ReadyEffectType.BipadChildren:
				case ReadyEffectType.StaticObj:
					EffectManager.instance.addOneShotEffect(TextData.ReadyEffectPath(skillAtkData.readyEffectName), skillAtkData.readyEffectPos, Vector3.zero);
					break;
				}
				bUseReadyEffect = true;
			}

			// The skill fires once per cast. The state stays RunSkill, and only reset_Skill brings
			// back Wait and availability.
			if (!bUseSkill && check_SkillFrame(SkillFrameTime))
			{
				controller.use_unitSkill(skillID, bRunComboSkill);
				bUseSkill = true;
			}
			break;
		case SkillState.Wait:
			if (SkillAreaCheckAITime > 0)
			{
				SkillAreaCheckAITime -= Time.deltaTime;
			}
			break;
		}

		// Cool time runs in every state and stops at 0, so it also runs down during the cast.
		if (SkillDelayTime > 0f)
		{
			SkillDelayTime -= Time.deltaTime;
			if (SkillDelayTime < 0f)
			{
				SkillDelayTime = 0f;
			}
		}
	}

	/// <summary>
	/// Does not clear SkillFrameTime, bUseReadyEffect or bUseSkill, so a cast starts from zero only
	/// if reset_Skill ran since the last one.
	/// </summary>
	public void set_Skill(bool bComboSkill)
	{
		if (skillAtkData.spaType != SPAType.None)
		{
			controller.add_ComponentInGame(new SPAComponent(skillAtkData, controller, attackAniSpeed));
		}

		state = SkillState.RunSkill;
		SkillDelayTime = controller.get_UnitData(UnitDataType.SkillDelay);
		bRunComboSkill = bComboSkill;

		if (controller.get_TeamType() == TeamType.Hero)
		{
			BattleManager.instance.showHeroSkill(controller, controller.get_transform);
			SoundManager.instance.playUnitFxSound(controller.get_UnitTable().leaderSkillSnd, 1f);

			if (controller.get_UnitTable().isSkillAni)
			{
				SoundManager.instance.playUnitFxSound(controller.get_UnitTable().skillSnd, 1f);
			}
		}

		if (!UserMain.instance.optionData.LowOption)
		{
			make_SkillTextEffect(bComboSkill);
		}
	}

	public void useLeaderComboSkill()
	{
		// Skips dead units and units without a skill but does not check the cool time, so a combo
		// can cast during a cooldown.
		if (controller.check_UnitLive() == false || skillID <= 0)
			return;

		controller.set_AIState(AIState.SKILL);
		set_Skill(true);
	}

	protected bool check_ReadyFrame(float frameTime)
	{
		return skillAtkData.readyEffectFrame * 0.0333f / attackAniSpeed <= frameTime;
	}

	protected bool check_SkillFrame(float frameTime)
	{
		return skillAtkData.attackFrame * 0.0333f / attackAniSpeed <= frameTime;
	}

	protected void make_SkillTextEffect(bool bComboSkill)
	{
		GameObject effect = EffectManager.instance.make_SkillTextEffect(bComboSkill);
		effect.transform.position = controller.get_Pos() + controller.get_HeadPos();
		effect.GetComponent<SkillTextEffect>().set_SkillText((SkillIconType)controller.get_UnitTable().skillIconIndex, controller.get_TeamType());
	}

	public SkillAttackData get_SkillAttackData()
	{
		return skillAtkData;
	}

	public override float get_CoolTime()
	{
		return SkillDelayTime;
	}

	public override bool check_AvailableSkill()
	{
		return skillID > 0 && state == SkillState.Wait && SkillDelayTime <= 0f;
	}

	// counts the units that the skill's area would reach (at most every 0.5 s, for the AI)
	public bool check_SkillAreaUnitNum(SkillCondiType condiType, TeamType teamType, Att att, UnitAttackType attackType, int condiValue)
	{
		// Calls within 0.5 s of the last check return false whatever the field holds.
		if (SkillAreaCheckAITime > 0f)
			return false;
		SkillAreaCheckAITime = 0.5f;

		// ComponentController passes Att.NONE for "any element"; UnitManager's filters take Att.ALL for it
		if (att == Att.NONE)
			att = Att.ALL;

		switch (condiType)
		{
		// This case needs condiValue units in the circle. HpLowPer needs one unit, with condiValue
		// passed on as the condition's value. Other kinds count over the whole field.
		case SkillCondiType.SkillAreaUnitNum:
			return UnitManager.instance.check_CircleAreaUnit(get_SkillAreaPos(), get_SkillAreaRange(), teamType, att, attackType, condiValue, condiType, condiValue, controller) >= condiValue;
		case SkillCondiType.SkillAreaHpLowPer:
			return UnitManager.instance.check_CircleAreaUnit(get_SkillAreaPos(), get_SkillAreaRange(), teamType, att, attackType, 1, condiType, condiValue, controller) >= 1;
		default:
			return UnitManager.instance.check_AllAreaUnit(teamType, att, attackType, condiValue, condiType, condiValue, controller) >= condiValue;
		}
	}

	Vector3 get_SkillAreaPos()
	{
		if (skillAtkData.atk_spawnPosType == PosType.TargetPos && controller.get_TargetUnit() != null)
			return controller.get_TargetUnit().get_Pos();
		return controller.get_Pos();
	}

	/// <summary>
	/// skillCmd is indexed by level minus 1, so level 1 reads entry 0; the level must be at least
	/// 1.
	/// </summary>
	float get_SkillAreaRange()
	{
		SkillData skill = TableDataManager.instance.skillData(skillID);
		return skill.skillCmd[(int)controller.get_UnitData(UnitDataType.SkillLevel) - 1].shapeRange;
	}

	public override bool isDrawSkillArea()
	{
		return m_SkillArea != null;
	}

	public void draw_SkillArea(bool bDraw)
	{
		// The old marker is always destroyed first, so repeated calls leave at most one, and false
		// only removes it.
		if (m_SkillArea != null)
		{
			Object.Destroy(m_SkillArea);
			m_SkillArea = null;
		}
		if (bDraw == false || skillID <= 0)
			return;

		// The scale is twice the range on x and y; for example, range 3 gives 6.
		float range = get_SkillAreaRange() * 2f;
		m_SkillArea = Object.Instantiate(Resources.Load("SkillArea/SkillArea")) as GameObject;
		m_SkillArea.GetComponent<tk2dSprite>().SetSprite("SkillAreaCircle");
		m_SkillArea.transform.localRotation = DefineClass.RotateX90;
		m_SkillArea.transform.localScale = new Vector3(range, range, 1f);
		update_SkillArea();
	}

	/// <summary>
	/// Only draw_SkillArea calls this within the class, so the marker follows a moving target only
	/// if the owner calls it again.
	/// </summary>
	public void update_SkillArea()
	{
		if (m_SkillArea != null)
			m_SkillArea.transform.position = get_SkillAreaPos();
	}
}
