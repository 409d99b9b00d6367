// Unit attributes, AI kinds and stat kinds read from the unit tables and used by UnitManager and the unit screens.
// 1..5 are the elements (sprite names "Hero_N", "Att" + N, UnitEvolutionTable's columns); UNDEF in the table means FIRE
public enum Att { UNDEF = -1, NONE = 0, FIRE = 1, WATER = 2, WOOD = 3, LIGHT = 4, DARK = 5, ALL, Max }
// a unit table id's kind (tableID >> 11); 0 is the player's ordinary hero, shown in the book with Material
public enum UnitType { Normal, Hero, Material, Boss, Goblin, Special }
// table values; indexes TextData.AITypeText
public enum HeroAIType { NONE, Attacker, Guardian, Healer }
/// <summary>
/// These are numbered from 0 in the order written, so reordering them changes the meaning of any
/// stored value.
/// </summary>
public enum MonAIType { HeroKiller, StraightDown, RandomTarget, Zigzag, SideMove, EmptyTarget, Runaway, HitAndRun }
public enum AttackerTargetAIType { }
public enum AssistUnitType { AttackHighDamageHero }
public enum UnitAttackType { None, GeneralAttack, RangeAttack }
/// <summary>
/// Rect is 0 and All is 3, and the same ordering rule applies.
/// </summary>
public enum SkillAreatype { Rect, Circle, Triangle, All }
// cast from the stat row index; also indexes TextData.unitStatInfoTitle
public enum UnitInfoType { HP, Attack, Defence, Atk_Spd, Cri, Regist, SkillDamage, SkCT }
public enum UnitStatType { MoveSpeed }
// the table's set-buff kinds (sprite "Buff_N") are not named in the code; Max stands for "none yet"
public enum UnitSetBuffType { Max }
/// <summary>
/// NORMAL is 0 and LIMITED is 1.
/// </summary>
public enum UnitJob { NORMAL, LIMITED }
// indexes into TextData.Unit_AniName (see its comments)
public enum UNIT_ANI_TYPE { IDLE_2 = 9 }
public enum Unit_Ani_Name { STAND = 1 }
