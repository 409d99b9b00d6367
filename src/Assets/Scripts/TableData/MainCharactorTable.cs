// Main character table rows (TableData.MAINCHARACTOR). Columns: idx, skill id, star bonus %, attribute bonus %, level bonus %.
using System;
using System.Collections.Generic;

public class MainCharactorTable
{
	public int m_nIDX;
	public int m_nSkillIDX;
	public int m_nStartUpPercent;
	public int m_nAttUpPercent;
	public int m_nLvUpPercent;

	public MainCharactorTable(List<object> values)
	{
		int nIndex = 0;
		m_nIDX = Convert.ToInt32(values[nIndex++]);
		m_nSkillIDX = Convert.ToInt32(values[nIndex++]);
		m_nStartUpPercent = Convert.ToInt32(values[nIndex++]);
		m_nAttUpPercent = Convert.ToInt32(values[nIndex++]);
		m_nLvUpPercent = Convert.ToInt32(values[nIndex++]);
	}
}
