/*
 * On init, plays a one-shot effect on each living hero and gives each living monster a push tied
 * to the protected object's transform. The update then waits for the table's checkTime, sends the
 * skill to every unit of the targeted side once, and releases the effect at runTime.
 */
using UnityEngine;

public class MainUnitSkillControl : BaseSkillControl {

    /// <summary>
    /// Ensures sendAllUnit runs only once, even though the check-time condition stays true on later
    /// frames.
    /// </summary>
    bool m_bSendSkillData = false;

    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
        {
            if (UnitManager.instance.heroUnitList[i].check_UnitLive())
            {
                EffectManager.instance.addOneShotEffect("Effect_Obnenix/ProtectedSkill/MainUnitHeal_effect",
                    UnitManager.instance.heroUnitList[i].get_transform, Vector3.zero);
            }
        }
        for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
        {
            if (UnitManager.instance.monUnitList[i].check_UnitLive())
            {
                UnitManager.instance.monUnitList[i].AddMainUnitPush(_data, 
                    BattleManager.instance.getProtectedObj().transform);
            }
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_bDestroy)
            return;
        m_nRunTime += Time.deltaTime;
        if (m_pEffectData.runTime <= m_nRunTime)
            Release();
        else
        {
            if (!m_bSendSkillData && m_nRunTime >= m_pEffectData.checkTime)
            {
                m_bSendSkillData = true;
                sendAllUnit();
            }
        }
    }
}
