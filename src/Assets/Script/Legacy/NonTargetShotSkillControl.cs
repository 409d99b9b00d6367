/*
 * Moves the projectile straight along its forward axis each frame and hits every target-tagged
 * object it touches, without stopping on contact. It releases itself once it leaves the movement
 * zone, with margins taken from CastleManager's bounds.
 */
using UnityEngine;

public class NonTargetShotSkillControl : BaseSkillControl
{
    Vector3 minPos;
    Vector3 maxPos;
    public float m_nShotSpd = 1.0f;

    public override void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        base.InitSkill(_data, _effectData);
        // Speed is 90 units per second times m_nShotSpd, which is scaled by 1.2 at init, so the
        // default 1.0 gives 108 units per second.
        m_nShotSpd *= 1.2f;
        maxPos = CastleManager.instance.get_MoveZoneMaxPos();
        minPos = CastleManager.instance.get_MoveZoneMinPos();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_bDestroy)
            return;
        m_Trans.position += m_Trans.forward * 90.0f * Time.deltaTime * m_nShotSpd;
        // The projectile is out of bounds when it is more than 50 past the far z edge, more than
        // 25 behind the attack line z, or more than 10 outside either x edge.
        if (m_Trans.position.z > maxPos.z + 50.0f || 
            m_Trans.position.z < CastleManager.instance.ATTACK_POSITION_Z() - 25.0f )
        {
            Release();
        }
        else if (m_Trans.position.x < minPos.x - 10.0f || m_Trans.position.x > maxPos.x + 10.0f )
        {
            Release();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        string target = SkillManager.instance.get_TargetTagName(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData.skillType);
        if (col.gameObject.CompareTag(target))
        {
            setBoomUnit(col.gameObject);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        OnTriggerEnter(col.collider);
    }
}
