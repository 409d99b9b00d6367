// States, kinds and keys of the battle unit's component system (ComponentController and its components).
public enum ComponentType { AIComponent, AniComponent, AntiComponent, AttackComponent, BuffControllerComponent, CopyComponent, DamageComponent, DataComponent, DotComponent, DragonBossComponent, FriendComponent, GoblinComponent, InterruptComponent, KnockBackComponent, MadgeComponent, MoveComponent, SPAComponent, SilenceComponent, SkillComponent, TimeBoomComponent, Unbeatable }
public enum ComponentChangeType { Add, Remove }
public enum TeamType { Hero, Monster }
/// <summary>
/// Who owns a battle unit: the player's own unit, a friend's unit, or a copy.
/// </summary>
public enum UNIT_OWNER { Unit, Friend, UnitCopy }
/// <summary>
/// None is 0, so it is the default value of an unset field.
/// </summary>
public enum AIState { None, IDLE, MOVE, ATTACK, WAITATTACK, HIT, SKILL, DIE, DESTROY, SPAWN, REVIVAL, VIEWPOS, CONTROLPOS, RETURNPOS, ROTATE, WIN, BOSSCASTING, BOSSSKILL, STUN, FEAR, ANGRY, GRAB, PUSH, MoveTarget, MoveCastle, MovePoint }
// the value indexes TextData.Unit_AniName (clip names); AnimationComponent fills the speeds of 0..16
public enum AniState
{
	/// <summary>
	/// The values 13 and 14 have no name.
	/// </summary>
	None = 0, IDLE = 1, RUN = 2, HIT = 3, WAITATTACK = 4, ATTACK = 5, SKILL = 6, DIE = 7, SPAWN = 8, REVIVAL = 9,
	/// <summary>
	/// End (17) is one past the last named value, BOSS_SKILL (16).
	/// </summary>
	DESTROY = 10, STUN = 11, WIN = 12, BOSS_CASTING = 15, BOSS_SKILL = 16, End = 17,
}
/// <summary>
/// UnitSkillListItem reads MaxHp, Hp and TableID through get_UnitData and casts each result to int.
/// </summary>
public enum UnitDataType { Hp, MaxHp, AttackDamage, AttackSpeed, MoveSpeed, Defence, Cri, Resist, Range, SkillID, SkillLevel, SkillDamage, SkillDelay, TableID, Index }
// indexes EffectManager's hit effects: General_Hit, Critical_hit, General_Hit
public enum DamageEffType { Normal, Cri, Poison }
// indexes BuffController.buffEffectNum (8 slots)
public enum BuffSkillType { AtkDamageUp, AtkDamageDown, AtkSpeedUp, AtkSpeedDown, MoveSpeedDown, MoveBinding, End }
public enum BuffType { Buff, Debuff }
public enum InterruptType { Push, Grab }
public enum PosType { MyPos, TargetPos, BipadChildren }
public enum ReadyEffectType { BipadChildren, StaticObj }
public enum SPAType { None, Dash, Teleport, TeleportReset, TargetJump }
public enum RaidAIType { None, My, View }
/// <summary>
/// Gets the damage amount, the attacker's attribute and the unit the damage belongs to.
/// </summary>
public delegate void DotDamageEventDel(int damage, Att att, ComponentController dmgOwner);
