using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 몬스터 그룹 데이터
/// </summary>
public class UnitGroubTable
{
    private int m_nMonGrIdx;
    private int m_nSkillIconIndex;
    private SkillCondiTargetType m_SkillCondiTargetType;
    private SkillCondiType m_SkillCondiType;
	private int m_nSkillCondiValue;
    private HeroAIType m_HeroAIType;
    private UnitAttackType m_UnitAttackType;
	private int m_nSellPrice;
    private int m_nRankSkillCondiValue;

    public UnitGroubTable(List<object> valus)
    {
        int nindex = 0;
        m_nMonGrIdx = System.Convert.ToInt32(valus[nindex++]);
        m_nSkillIconIndex = System.Convert.ToInt32(valus[nindex++]);
        m_SkillCondiTargetType = (SkillCondiTargetType)System.Convert.ToInt32(valus[nindex++]);
        m_SkillCondiType = (SkillCondiType)System.Convert.ToInt32(valus[nindex++]);
		m_nSkillCondiValue = System.Convert.ToInt32(valus[nindex++]);
        m_HeroAIType = (HeroAIType)System.Convert.ToInt32(valus[nindex++]);
        m_UnitAttackType = (UnitAttackType)System.Convert.ToInt32(valus[nindex++]);
		m_nSellPrice = System.Convert.ToInt32(valus[nindex++]);
        m_nRankSkillCondiValue = System.Convert.ToInt32(valus[nindex++]);
	
	}

	/// <summary>
	/// 몬스터 그룹 인덱스
	/// </summary>
	public int grubIdx {  get { return m_nMonGrIdx; } }

	/// <summary>
	/// 몬스터 스킬 이미지 인덱스
	/// </summary>
	public int skillIconIndex { get { return m_nSkillIconIndex; } }

	/// <summary>
	/// 스킬 적용 대상
	/// </summary>
	public SkillCondiTargetType skillCondiTargetType { get { return m_SkillCondiTargetType; } }

    /// <summary>
    /// 스킬 조건 타입
    /// </summary>
    public SkillCondiType skillCondiType { get { return m_SkillCondiType; } }

	/// <summary>
	/// 스킬 조건 인자
	/// </summary>
	public int skillCondiValue { get { return m_nSkillCondiValue; } }
	
	/// <summary>
	/// 몬스터 AI 타입
	/// </summary>
	public HeroAIType heroAIType { get { return m_HeroAIType; } }

	/// <summary>
	/// 몬스터 공격 유형
	/// </summary>
	public UnitAttackType unitAttackType { get { return m_UnitAttackType; } }

	/// <summary>
	/// 유닛 판매 값 
	/// </summary> 
	public int sellPrice { get { return m_nSellPrice; } }

    /// <summary>
    /// 유닛 진화체크 ( Rank )
    /// </summary> 
    public int rankSkillCondiValue { get{ return m_nRankSkillCondiValue; } }
}
