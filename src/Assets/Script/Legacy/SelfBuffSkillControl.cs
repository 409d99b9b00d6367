/*
 * On the second update, applies the skill to the caster's own object if that object has the
 * targeted tag, then releases the effect.
 */
using UnityEngine;

public class SelfBuffSkillControl : BaseSkillControl
{
    protected override void OnUpdate()
    {
        if (m_bInit)
        {
            sendDamageUnit(m_pUnitSkillData.con.get_Obj());
            Release();
        }
        m_bInit = true;
    }
}
