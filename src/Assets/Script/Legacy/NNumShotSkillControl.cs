/*
 * Fires a linked effect repeatedly while the caster stays in the SKILL animation state, spaced by
 * the command's delayTime in milliseconds, until maxAtkCnt shots have gone. Starting m_nLoopTime
 * at the full delay makes the first shot fire on the first update. For example, delayTime 200
 * gives 0.2 seconds between shots.
 */
using UnityEngine;

public class NNumShotSkillControll : BaseSkillControl
{
    int nShotCount = 0;
    float m_nLoopTime = 0.0f;
    int MaxShotCount = 0;
    float m_nDelayTime = 0.01f;

    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        MaxShotCount = _data.maxAtkCnt;
        m_nDelayTime = _data.delayTime * 0.001f;
        m_nLoopTime = m_nDelayTime;
        nShotCount = 0;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_bDestroy)
            return;
        if (m_pUnitSkillData.con == null ||
            m_pUnitSkillData.con.get_AniState() != AniState.SKILL)
        {
            Release();
            return;
        }
        m_nLoopTime += Time.deltaTime;
        if (m_nLoopTime >= m_nDelayTime)
        {
            SkillManager.instance.makeLinkSkill(m_pUnitSkillData, TableDataManager.instance.skillEffectTable(m_pEffectData.createEffectID));
            m_nLoopTime = 0.0f;
            nShotCount ++;
        }
        // With maxAtkCnt 0 or less, one shot still fires before the effect releases.
        if (nShotCount >= MaxShotCount)
            Release();
    }
}
