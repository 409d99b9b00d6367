/*
 * While the caster stays in the SKILL animation state, spawns a linked effect at the caster's
 * current position every 0.12 seconds. It releases itself as soon as the caster is gone or leaves
 * that state, or when the run time reaches the table's checkEndTime.
 */
using UnityEngine;

public class FollowCreatorSkillControl : BaseSkillControl
{
    private float m_nLoopTime = 0.0f;
    private float m_nDelayTime = 0.01f;

    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        // Replaces the field's initial 0.01 for every initialised instance.
        m_nDelayTime = 0.12f;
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
        m_nRunTime += Time.deltaTime;
        m_nLoopTime += Time.deltaTime;
        if (m_nLoopTime >= m_nDelayTime)
        {
            m_pUnitSkillData.m_pos = m_pUnitSkillData.con.get_Pos();
            SkillManager.instance.makeLinkSkill(m_pUnitSkillData, TableDataManager.instance.skillEffectTable(m_pEffectData.createEffectID));
            m_nLoopTime = 0.0f;

        }

        if (m_nRunTime >= m_pEffectData.checkEndTime)
            Release();
    }
}
