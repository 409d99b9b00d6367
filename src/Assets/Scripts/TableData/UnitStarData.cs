/*
 * Holds one star-count row: max level, evolution price, five evolution indexes and three optional
 * experience values. maxLevel is checked against a checksum taken at load.
 */
using System.Collections.Generic;
using UnityEngine;
public class UnitStarData 
{
	public int starNum;

    private int m_MaxLevel;
    public int DbTakeExpR = 0;
	public int TakeExp = 0;
	public int ExpNdGold = 0;
	public int evolutionPrice; // 진화 단가
    private MemoryCheck memcheck = new MemoryCheck();

    public UnitStarData( List<object> values )
    {
        int nIndex = 0;
        starNum = System.Convert.ToInt32(values[nIndex++]);
        m_MaxLevel = System.Convert.ToInt32(values[nIndex++]);
		evolutionPrice = System.Convert.ToInt32(values[nIndex++]);
        for (int i = 0; i < 5; i++)
        {
            evolutionIndex[i] = System.Convert.ToInt32(values[nIndex++]);
        }
		// The three experience columns are read only when all three are present. Otherwise they
		// stay 0.
		if(values.Count >= nIndex+3)
		{
			DbTakeExpR = System.Convert.ToInt32(values[nIndex++]);
			TakeExp = System.Convert.ToInt32(values [nIndex++]);
			ExpNdGold = System.Convert.ToInt32(values [nIndex++]);
		}
        
        // The checksum covers only m_MaxLevel, through CheckData. The maxLevel getter re-checks it
        // on every read.
        memcheck.SetCheckSum(CheckData());
    }

    /// <summary>
    /// 최대 레벨
    /// </summary>
    public int maxLevel {
        get {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_MaxLevel;
        }
    }

    // == < 체크섬 > ==
    private string CheckData()
    {
        string sCheckStr = System.Convert.ToString(m_MaxLevel);

        return sCheckStr;
    }
    // == </ 체크섬 > ==

	/// <summary>
	/// 진화 테이블
	/// </summary>
	public int[] evolutionIndex = new int[5];

}
