/*
 * Collects target-tagged objects that touch the collider before its first update. On the next
 * update it spawns one linked effect aimed at each of them and releases itself. The protected
 * object is never collected. With no targets, a single linked effect is spawned with the current
 * facing and a null target. The one-frame wait through m_bInit lets contact callbacks fill the
 * list before it is read.
 */
using UnityEngine;
using System.Collections.Generic;
public class MultiTargetGrabSkillControl : BaseSkillControl
{
    /// <summary>
    /// Filled by the contact callbacks and read once in OnUpdate. The list allows duplicates, so an
    /// object added twice gets two spawns.
    /// </summary>
    List<GameObject> enterUnit = new List<GameObject>();
    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        if (_effectData.checkType != SkillCheckType.Creator)
        {
            Debug.LogError("MultiShotSkillControl checkType is Not Creator");
            return;
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_bInit)
        {
            for (int i = 0; i < enterUnit.Count; i++)
            {
                m_pUnitSkillData.m_target = enterUnit[i];
                // Turns this effect toward the target so the spawned effect takes that rotation.
                m_Trans.LookAt(enterUnit[i].transform);
                m_pUnitSkillData.m_rot = m_Trans.rotation;
                SkillManager.instance.makeLinkSkill(m_pUnitSkillData,
                    TableDataManager.instance.skillEffectTable(m_pEffectData.createEffectID));
            }
            if (enterUnit.Count == 0)
            {
                m_pUnitSkillData.m_target = null;
                m_pUnitSkillData.m_rot = m_Trans.rotation;
                SkillManager.instance.makeLinkSkill(m_pUnitSkillData,
                    TableDataManager.instance.skillEffectTable(m_pEffectData.createEffectID));
            }
            // Clearing before Release keeps any contact reported in the same frame from carrying
            // over.
            enterUnit.Clear();
            Release();
        }
        m_bInit = true;
    }


    void OnTriggerEnter(Collider col)
    {
        if (!m_bDestroy && checkTargetUnit(col.gameObject))
        {
            if (col.gameObject != BattleManager.instance.getProtectedObj())
            {
                enterUnit.Add(col.gameObject);
            }
        }
    }

    void OnCollisionEnter(Collision col)
    {
        OnTriggerEnter(col.collider);
    }
}
