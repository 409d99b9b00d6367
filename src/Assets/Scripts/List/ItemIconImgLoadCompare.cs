/*
 * Orders item icons for image loading by where they sit in the world. Icons nearest a fixed x
 * reference load first, and ties go to the icon placed higher.
 */
using System.Collections;
using System.Collections.Generic;

public class ItemIconImgLoadCompare : IComparer<ItemIconObj> {

    public ItemIconImgLoadCompare() {
    }

    public int Compare(ItemIconObj x, ItemIconObj y) {
        if (x.itemData == null) return 1;
        if (y.itemData == null) return -1;

        int compareValue = 0;
        compareValue = sortUIXRange(x, y);
        if (compareValue == 0) {
            compareValue = sortUIYRage(x, y);
        }
        return compareValue;
    }

    /// <summary>
    /// x 좌표 -1680 에서 거리가 가장 가까운것을 먼저 로딩
    /// </summary>
    private int sortUIXRange(ItemIconObj x, ItemIconObj y) {
        // For example, x at -1600 (distance 80) and y at -1500 (distance 180) gives -1, so x loads
        // first.
        float xDist = UnityEngine.Mathf.Abs(-1680f - x.transform.position.x);
        float yDist = UnityEngine.Mathf.Abs(-1680f - y.transform.position.x);
        if (yDist < xDist) {
            return 1;
        } else { 
            if (yDist > xDist) {
                return -1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Used only when the x distances are equal. The larger world y comes first.
    /// </summary>
    private int sortUIYRage(ItemIconObj x, ItemIconObj y) {
        if (y.transform.position.y > x.transform.position.y) {
            return 1;
        } else {
            if (y.transform.position.y < x.transform.position.y) {
                return -1;
            }
        }
        return 0;
    }
}
