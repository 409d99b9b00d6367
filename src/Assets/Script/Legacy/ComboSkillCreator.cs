/*
 * Spawns a linked effect at each transform in m_startPosTrans in turn, evenly spaced over the
 * table's checkEndTime, and releases itself after the last one. trigger is the interval between
 * spawns. For example, checkEndTime 1.5 with three points gives 0.5 seconds, so spawns land at
 * about 0.5, 1.0 and 1.5 seconds.
 */
using UnityEngine;

public class ComboSkillCreator : BaseSkillControl {

    private int effectCounter = 0;
    private float m_nLoopTime = 0.0f;
    public float trigger;

    public  Transform[]  m_startPosTrans;

    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        trigger =  m_pEffectData.checkEndTime / (float)m_startPosTrans.Length ;
        Vector3 pos = transform.localPosition;
        // Lifts the effect slightly above local ground height.
        pos.y = 0.1f;
        transform.localPosition = pos;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_bDestroy)
            return;
        m_nRunTime += Time.deltaTime;
        m_nLoopTime += Time.deltaTime;
        if (m_nLoopTime >= trigger)
        {
            // Before each spawn, the shared command data is rewritten with this point's position
            // and rotation.
            m_pUnitSkillData.m_pos = m_startPosTrans[effectCounter].position;
            m_pUnitSkillData.m_rot = m_startPosTrans[effectCounter].rotation;
            SkillManager.instance.makeLinkSkill(m_pUnitSkillData, 
                TableDataManager.instance.skillEffectTable(m_pEffectData.createEffectID));
            m_nLoopTime = 0.0f;
            effectCounter ++;
            if (effectCounter >= m_startPosTrans.Length)
            {
                Release();
            }
        }
    }
}
