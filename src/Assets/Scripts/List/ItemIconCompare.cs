/*
 * Orders item icons through a chain of tie-break rules. Each private helper returns -1 to place x
 * first, 1 to place y first, or 0 to defer to the next rule. Raid sort types decide on raid status
 * first, then fall back to the level or grade order held in GameData.EquipItemSortType. Other sort
 * types put new items first, then apply the chosen level or grade order. Both paths end with item
 * type, table ID, RefCnt and idx, so two icons compare equal only when all those keys match.
 */
using System.Collections;
using System.Collections.Generic;


public class ItemIconCompare : IComparer<ItemIconObj> {
    /// <summary>
    /// Set once by the constructor; it chooses which branch of Compare runs and, outside the raid
    /// types, which level or grade order follows the new-item check.
    /// </summary>
    private EquipmentSortType sortType;
    
    public ItemIconCompare(EquipmentSortType type) {
        sortType = type;
    }

    public int Compare(ItemIconObj x, ItemIconObj y) {
        int compareValue = 0;
        // An icon without itemData goes after the other one; when both lack it, x is still
        // reported as the later one.
        if (x.itemData == null) return 1;
        if (y.itemData == null) return -1;
        // 레이드 정렬 추가
        if (sortType == EquipmentSortType.RaidUp || sortType == EquipmentSortType.RaidDown) {
            // In this branch new items get no priority, and raid status is the first key.
            switch (sortType) {
                case EquipmentSortType.RaidUp:
                    compareValue = sortRaidUp(x, y);
                    break;
                case EquipmentSortType.RaidDown:
                    compareValue = sortRaidDown(x, y);
                    break;
            }
            // Raid ties fall back to the list's shared level or grade setting rather than
            // sortType, since sortType is a raid type here; any other value of that setting skips
            // this step.
            if (compareValue == 0) {
                switch (GameData.EquipItemSortType) {
                    case EquipmentSortType.LevelUp:
                        compareValue = sortLevelUp(x, y);
                        if (compareValue == 0) {
                            compareValue = sortRareUp(x, y);
                        }
                        break;
                    case EquipmentSortType.RareUp:
                        compareValue = sortRareUp(x, y);
                        if (compareValue == 0) {
                            compareValue = sortLevelUp(x, y);
                        }
                        break;
                    case EquipmentSortType.LevelDown:
                        compareValue = sortLevelDown(x, y);
                        if (compareValue == 0) {
                            compareValue = sortRareDown(x, y);
                        }
                        break;
                    case EquipmentSortType.RareDown:
                        compareValue = sortRareDown(x, y);
                        if (compareValue == 0) {
                            compareValue = sortLevelDown(x, y);
                        }
                        break;

                }
            }
            // The remaining keys run in the same order as the non-raid path, minus the raid check
            // that was already applied.
            if (compareValue == 0) {
                compareValue = sortItemType(x, y);
            }
            if (compareValue == 0) {
                compareValue = sortTableID(x, y);
            }
            if (compareValue == 0) {
                compareValue = sortRefCnt(x, y);
            }

            if (compareValue == 0) {
                compareValue = sortUniqueID(x, y);
            }
            return compareValue;
        }

        // New items come ahead of the others, whatever order was chosen.
        compareValue = sortNewItem(x, y);
        if (compareValue == 0) {
            // Example for LevelUp: x needs level 30 and y needs level 20, and neither is new.
            // sortNewItem gives 0 and sortLevelUp gives -1, so x goes first. Equal levels then
            // fall to grade, with the higher grade first. Sort types without a case here go
            // straight to the shared keys.
            switch (sortType) {
                case EquipmentSortType.LevelUp:
                    compareValue = sortLevelUp(x, y);
                    if (compareValue == 0) {
                        compareValue = sortRareUp(x, y);
                    }
                    break;
                case EquipmentSortType.RareUp:
                    compareValue = sortRareUp(x, y);
                    if (compareValue == 0) {
                        compareValue = sortLevelUp(x, y);
                    }
                    break;
                case EquipmentSortType.LevelDown:
                    compareValue = sortLevelDown(x, y);
                    if (compareValue == 0) {
                        compareValue = sortRareDown(x, y);
                    }
                    break;
                case EquipmentSortType.RareDown:
                    compareValue = sortRareDown(x, y);
                    if (compareValue == 0) {
                        compareValue = sortLevelDown(x, y);
                    }
                    break;

            }
        }
        if (compareValue == 0) {
            compareValue = sortItemType(x, y);
        }
        if (compareValue == 0) {
            compareValue = sortTableID(x, y);
        }
        if (compareValue == 0) {
            compareValue = sortRefCnt(x, y);
        }
        if (compareValue == 0) {
            // On this path raid items go ahead of others only as a late tie-break.
            compareValue = sortRaidUp(x, y);
        }
        if (compareValue == 0) {
            // idx is the last key, so icons with different idx values never compare equal.
            compareValue = sortUniqueID(x, y);
        }
        return compareValue;
    }

    /// <summary>
    /// Returns -1 when only x is new, so new icons move to the front.
    /// </summary>
    private int sortNewItem(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.bNew && !x.itemData.bNew) {
            return 1;
        }
        if (x.itemData.bNew && !y.itemData.bNew) {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// A higher RefCnt sorts first.
    /// </summary>
    private int sortRefCnt(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.RefCnt > x.itemData.RefCnt) {
            return 1;
        }
        if (y.itemData.RefCnt < x.itemData.RefCnt) {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// A higher idx sorts first.
    /// </summary>
    private int sortUniqueID(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.idx > x.itemData.idx) {
            return 1;
        }
        if (y.itemData.idx < x.itemData.idx) {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Unlike the other numeric keys, a lower itemType sorts first.
    /// </summary>
    private int sortItemType(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.itemType < x.itemData.itemType) {
            return 1;
        }
        if (y.itemData.itemType > x.itemData.itemType) {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// A higher tableID sorts first.
    /// </summary>
    private int sortTableID(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.tableID > x.itemData.tableID) {
            return 1;
        }
        if (y.itemData.tableID < x.itemData.tableID) {
            return -1;
        }

        return 0;
    }
    /// <summary>
    /// Reads bRaidItem from tableData; raid items go ahead of non-raid items.
    /// </summary>
    private int sortRaidUp(ItemIconObj x, ItemIconObj y) {
        bool yIsRaid = y.itemData.tableData.bRaidItem;
        bool xIsRaid = x.itemData.tableData.bRaidItem;
        
        if (yIsRaid && !xIsRaid) {
            return 1;
        }
        if (!yIsRaid && xIsRaid) {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// Mirror of sortRaidUp: non-raid items go first.
    /// </summary>
    private int sortRaidDown(ItemIconObj x, ItemIconObj y) {
        bool yIsRaid = y.itemData.tableData.bRaidItem;
        bool xIsRaid = x.itemData.tableData.bRaidItem;

        if (!yIsRaid && xIsRaid) {
            return 1;
        }
        if (yIsRaid && !xIsRaid) {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// Returns -1 when x needs the higher requireLv, so higher required levels sort first.
    /// </summary>
    private int sortLevelUp(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.tableData.requireLv > x.itemData.tableData.requireLv) {
            return 1;
        }
        if (y.itemData.tableData.requireLv < x.itemData.tableData.requireLv) {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// A lower requireLv sorts first.
    /// </summary>
    private int sortLevelDown(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.tableData.requireLv < x.itemData.tableData.requireLv) {
            return 1;
        }
        if (y.itemData.tableData.requireLv > x.itemData.tableData.requireLv) {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// A higher grade sorts first.
    /// </summary>
    private int sortRareUp(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.grade > x.itemData.grade) {
            return 1;
        }
        if (y.itemData.grade < x.itemData.grade) {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// A lower grade sorts first.
    /// </summary>
    private int sortRareDown(ItemIconObj x, ItemIconObj y) {
        if (y.itemData.grade < x.itemData.grade) {
            return 1;
        }
        if (y.itemData.grade > x.itemData.grade) {
            return -1;
        }

        return 0;
    }
}
