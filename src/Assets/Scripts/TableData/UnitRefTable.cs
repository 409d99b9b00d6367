/*
 * Holds success percentages for one star count, one slot per row. The constructor and each later
 * set_RefData call write one row's value into the slot named by that row's second column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UnitRefTable
{
    public int starNum;
    public int[] sucessPercent = new int[10];

    public UnitRefTable(List<object> values)
    {
        starNum = Convert.ToInt32(values[0]);
        set_RefData(values);    
    }
    public void set_RefData(List<object> values)
    {
        int nIndex = 1;
        // Column 1 is one-based, so a value of 3 writes column 2 into sucessPercent[2]. Values
        // outside 1 to 10 only log an error.
        int nArrayIndex = System.Convert.ToInt32(values[nIndex++]) - 1;

        if (nArrayIndex >= 0 && nArrayIndex < 10)
        {
            sucessPercent[nArrayIndex] = System.Convert.ToInt32(values[nIndex++]);
            
        }
        else
        {
            Debug.LogError(starNum+" : RefTable ArrayOutOfRange Error");
        }
    }
}
