/*
 * Reads one upgrade table row as three integers, ArtCls, ArtRef and ArtRefR, taken from the list
 * in that order and exposed read-only.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentUpgradeTableData 
{
	int	m_ArtCls;
	int	m_ArtRef;
	int	m_ArtRefR;

	public EquipmentUpgradeTableData(List<object> values)
	{
		int index = 0;
		m_ArtCls = System.Convert.ToInt32(values[index++]);
		m_ArtRef = System.Convert.ToInt32(values[index++]);
		m_ArtRefR = System.Convert.ToInt32(values[index++]);

	}

	public int ArtCls
	{
		get{ return m_ArtCls; }
	}

	public int ArtRef
	{
		get{	return m_ArtRef;}
	}

	public int ArtRefR
	{
		get{ return m_ArtRefR;}
	}

}
