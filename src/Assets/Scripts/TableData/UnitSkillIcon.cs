// Skill icon index of a unit group (UnitGroubTable.skillIconIndex); Special marks a limited-job leader in raids.
public enum UnitSkillIcon { Special = 4 }
