/*
 * When the effect data has the Creator check type, spawns one linked effect per transform in
 * multiShotArr during init and releases itself on the second Update. Any other check type logs an
 * error and spawns nothing.
 */
using UnityEngine;

public class MultiShotSkillControl : BaseSkillControl
{
    public Transform[] multiShotArr;

    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        if (_effectData.checkType != SkillCheckType.Creator)
        {
            Debug.LogError("MultiShotSkillControl checkType is Not Creator");
            return;
        }
        for (int i = 0; i < multiShotArr.Length; i++)
        {
            m_pUnitSkillData.m_pos = multiShotArr[i].position;
            m_pUnitSkillData.m_rot = multiShotArr[i].rotation;
            SkillManager.instance.makeLinkSkill(_data, TableDataManager.instance.skillEffectTable(_effectData.createEffectID));
        }
	}

    /// <summary>
    /// Unity calls this Update instead of the base one, so OnUpdate does not run. The first frame
    /// sets m_bInit and the second frame releases the effect.
    /// </summary>
    void Update()
    {
        if (m_bInit)
        {
            Release();
        }
        m_bInit = true;
    }
}
