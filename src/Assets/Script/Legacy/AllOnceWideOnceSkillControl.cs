/*
 * Runs a timed skill effect that, once checkTime passes, delivers its skill data a single time to
 * every unit on the target side, and also hits the first matching object it touches during the
 * check window. Each frame OnUpdate advances m_nRunTime, follows the target for targetFollowTime
 * seconds and releases the object once runTime is reached. The collision callbacks read the same
 * run time and collider.
 */
using UnityEngine;

public class AllOnceWideOnceSkillControl : BaseSkillControl {

    public SkillType worldSkillType;
    public SkillType wideSkillType;
    public float targetFollowTime;

    /// <summary>
    /// Set on the first frame past checkTime, so sendAllUnit runs only once per instance.
    /// </summary>
    bool m_bSendSkillData = false;
    int m_nWorldSkillIndex = 0; 


    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        // Index 0 when the command's type equals worldSkillType, otherwise 1; OnTriggerStay then
        // checks tags with the other of the two types.
        m_nWorldSkillIndex = 0;
        if (_data.skillType != worldSkillType)
        {
            m_nWorldSkillIndex = 1;
        }
    }
    

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_bDestroy)
            return;
        m_nRunTime += Time.deltaTime;
        if (m_pUnitSkillData.m_target != null && targetFollowTime > 0 && m_nRunTime < targetFollowTime)
        {
            m_Trans.position = m_pUnitSkillData.m_target.transform.position;
        }

        if (m_pEffectData.runTime <= m_nRunTime)
            Release();
        else
        {
            if (!m_bSendSkillData && m_nRunTime >= m_pEffectData.checkTime)
            {
                m_bSendSkillData = true;
                sendAllUnit();
            }
            updateCollider();
        }
    }


    void OnTriggerStay(Collider col)
    {
        if (!m_bDestroy && m_pCollider != null)
        {
            if (m_nRunTime >= m_pEffectData.checkTime && m_nRunTime <= m_pEffectData.checkEndTime)
            {
                // Turning the collider off after the first matching hit makes the contact effect
                // land only once.
                if (sendDamageUnit(col.gameObject, m_nWorldSkillIndex == 0 ? wideSkillType : worldSkillType))
                {
                    m_pCollider.isTrigger = false;
                    m_pCollider.enabled = false;
                }
            }
        }
    }

    void OnCollisionStay(Collision col)
    {
        OnTriggerStay(col.collider);
    }

}
