/*
 * Holds one evolution-table row. The first value is the row index, and the next five go to slots 1
 * through 5. getEvolutionTableID looks up a slot by the Att cast to int, so slot 0 stays 0.
 */
using System;
using System.Collections.Generic;

public class UnitEvolutionTable 
{
    private int m_nIDX = 0;
    private int[] m_nTableID = new int[6];

    public UnitEvolutionTable(List<object> values)
    {
        int nIndex = 0;

        m_nIDX = System.Convert.ToInt32(values[nIndex++]);

        for (int i = 1; i < 6; i++)
        {
            m_nTableID[i] = System.Convert.ToInt32(values[nIndex++]);
        }
    }

    public int idx { get { return m_nIDX; } }

    public int getEvolutionTableID(Att _att) { return m_nTableID[(int)_att]; }
}
