/*
 * Builds one mission definition from a positional row of five values: id, success count, reward
 * type, reward count and info text. The id is packed, and the constructor splits it into a kind
 * and a mission sub-type.
 */
using System.Collections.Generic;
using System;

public class MissionTable
{
    int m_nIdx; // 아이디
    int m_nKind; // 종류
    MissionType m_missionType;
    DateMissionType m_dateMissionType;
    int m_nSucessCnt; // 숫자 카운트
    MoneyType m_itemtype; // 보상타입
    int m_nItemCnt; // 보상수치
    string m_infoTxt; // Index값

    public MissionTable(List<System.Object> values) {

        int idx = 0;

        m_nIdx = Convert.ToInt32(values[idx++]); // 아이디
        // Bits 14 and up give the kind and bits 7 to 13 give the sub-type; for example, id 16512
        // gives kind 16512 >> 14 = 1 and sub-type (16512 - 16384) >> 7 = 1.
        m_nKind = m_nIdx >> 14;
        // Only one of the two type fields is set and the other keeps its enum default, so callers
        // must check kind before reading either one.
        if(m_nKind == 0)
        {
            m_missionType = (MissionType)((m_nIdx - (m_nKind << 14)) >> 7);
        }
        else
        {
            m_dateMissionType = (DateMissionType)((m_nIdx - (m_nKind << 14)) >> 7);
        }
        m_nSucessCnt = Convert.ToInt32(values[idx++]); // 숫자 카운트

        m_itemtype = (MoneyType)Convert.ToInt32(values[idx++]); // 보상타입
        m_nItemCnt = Convert.ToInt32(values[idx++]); // 보상수치

        m_infoTxt = Convert.ToString(values[idx++]); // Index값
    }

    public int idx{ get{ return m_nIdx; }}

    public int kind{ get{ return m_nKind; }}

    public string InfoText{ get{ return m_infoTxt; }}

    public MoneyType itemtype{ get{ return m_itemtype; }}

    public int itemCnt{ get{ return m_nItemCnt; }}

    public int SuccessCnt{ get{ return m_nSucessCnt; }}

    public MissionType missionType{get { return m_missionType; } }

    public DateMissionType datemissionType { get { return m_dateMissionType;  } }
}
