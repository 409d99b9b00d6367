/*
 * On its first update, spawns one linked effect at each transform in initPositon and then releases
 * itself, so all points fire in the same frame. When m_runAni is ATTACK, normalDamage is first
 * divided by the point count: 100 over 2 points gives 50.
 */
using UnityEngine;

public class DualNormalAtkSkillControl : BaseSkillControl
{
    public Transform[] initPositon;
    private GameObject m_TargetObj;
    public AniState m_runAni = AniState.ATTACK;

    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        if (m_runAni == AniState.ATTACK)
            _data.normalDamage = _data.normalDamage / initPositon.Length;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_bDestroy)
            return;
        for (int i = 0; i < initPositon.Length; i++)
        {
            m_pUnitSkillData.m_pos = initPositon[i].position;
            SkillManager.instance.makeLinkSkill(m_pUnitSkillData,
                TableDataManager.instance.skillEffectTable(m_pEffectData.createEffectID));
        }
        Release();
    }
}
