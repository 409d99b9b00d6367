/*
 * Holds the maximum experience per star count for one level, filled from one or two table rows. A
 * normal row fills slots 0 to 3, and addRareHiData fills slots 4 and 5 from a rare-high row of the
 * same level.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitMaxExpData 
{

    public int level;
    public bool bRareHi;
    public int[] maxExp = new int[6];

    public UnitMaxExpData(List<object> values)
    {
        int nIndex = 0;
        bRareHi = System.Convert.ToBoolean(values[nIndex++]);
        
        level = System.Convert.ToInt32(values[nIndex++]);
        // A rare-high row fills slots 4 and 5, otherwise slots 0 to 3. For example, with bRareHi
        // false the four values after the level go to maxExp[0..3].
        int nStart = bRareHi ? 4 : 0;
        int nEnd = bRareHi ? 6 : 4;
        for (int i = nStart; i < nEnd; i++)
        {
            maxExp[i] = System.Convert.ToInt32(values[nIndex++]);
        }
    }

    public void addRareHiData(List<object> values)
    {
        // Starts at 2 to skip the flag and level columns, matching the constructor's layout.
        int nIndex = 2;
        for (int i = 4; i < 6; i++)
        {
            maxExp[i] = System.Convert.ToInt32(values[nIndex++]);
        }
    }

    public int get_MaxExp(int starNum)
    {
        if (starNum < 1 || starNum > 5)
            Debug.LogError("starNum over value:" + starNum);
        // Star count 1 maps to slot 0. Values outside 1 to 5 are only logged, not rejected, before
        // the array access.
        return maxExp[starNum - 1];
    }

    public override string ToString()
    {
        string str = level + ": ";
        for (int i = 0; i < 6; i++)
        {
            str += maxExp[i] + ", ";
        }
        return str;
    }
}
