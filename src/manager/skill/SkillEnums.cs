// Skill kinds, shapes and conditions of the skill tables, SkillManager and the skill components.
// 0 is "no skill" (BaseSkillControl.sendAllUnit)
public enum SkillType
{
	Damage = 1, Damage2, Damage3, Destroy, Heal_Atk, Slow, Binding, Push, GrabAndBoom, Silence, AntiMagic, Fear, Stun, Angry,
	Buff_Move, Buff_Atk, Buff_Atk_Spd, Unbeatable, Dot, BossTimeOver, AgAndUn, AllDmgSelfBuff, Copy, BossMeteor, AntiDebuff,
}
public enum SkillShape { None, Circle, Rect, Capsule }
public enum SkillTarget { None }
public enum SkillState { Wait, RunSkill }
// 0 is the default check of the effect table; Creator marks effects that stay with their creator
public enum SkillCheckType { Creator = 1 }
// UnitTableData.skillIconIndex; the value names the sprite "SkillText_N"
public enum SkillIconType { }
public enum SkillCondiType { None, CheckAttackPer, SkillAreaUnitNum, SkillAreaHpLowPer, AllAreaSameAttackType, AllAreaSameAtt, AllAreaUnitNum }
public enum SkillCondiTargetType { None, MyTeam }
