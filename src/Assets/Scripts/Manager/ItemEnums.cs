// Item and equipment kinds of ItemData, EquipmentData and the item screens, and the party and asset constants beside them.
public enum ItemType { None, Gold, Unit, Enchant, BLACKCOIN }
// indexes TextData.itemGradeName/itemClassName and the sprite "Item_0N"
public enum EquipmentGrade { Normal, Magic, Rare, Unique, Legend }
// the slot index of UnitData.slotData (6 slots) and EquipmentTableData.itemType
public enum EquipmentType { Sword, Ring, Amulet, Armor, Glove, Shoes, Max }
// table value; indexes TextData.itemMainAttName (stat order of UnitInfoType)
public enum EquipmentAtt { SkillDamage = 6 }
// the option slot 0..4; indexes TextData.itemOptionName
public enum EquipmentOption { SkCT = 4 }
public enum EquipmentSortType { None, LevelUp, LevelDown, RareUp, RareDown, RaidUp, RaidDown, Level, RaidLv }
public enum MemberIndex { MAX = 5 }
public enum AssetType { Map, Unit, BGM, FX }
