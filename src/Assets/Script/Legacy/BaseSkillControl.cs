/*
 * Provides the shared lifecycle for skill effect objects. InitSkill places the object from a
 * command, may roll crit and a random value, and resizes its collider to the command's range;
 * Update forwards to the virtual OnUpdate that subclasses drive. Subclasses then deliver the
 * command either to every unit on the target side (sendAllUnit) or to touched objects whose tag
 * matches the target tag (sendDamageUnit, setBoomUnit). updateCollider and Release end the effect,
 * and m_bDestroy stops further work after destruction.
 */
using UnityEngine;

public class BaseSkillControl : MonoBehaviour {

    protected SkillEffectTable m_pEffectData;
    protected UnitSkillCmdData m_pUnitSkillData;
    public Collider m_pCollider;

    /// <summary>
    /// Seconds since start, advanced by subclasses and compared against the effect table's
    /// checkTime, checkEndTime and runTime.
    /// </summary>
    protected float m_nRunTime;
    
    protected bool m_bInit = false;
    protected bool m_bDestroy = false;

    protected Transform m_Trans;
    public virtual void InitSkill(UnitSkillCmdData _data, SkillEffectTable _effectData)
    {
        m_Trans = transform;
        m_Trans.position = _data.m_pos;
        m_Trans.rotation = _data.m_rot;

        m_pUnitSkillData = _data;
        m_pEffectData = _effectData;
        // With the Creator check type, the roll and parenting are skipped and the object keeps the
        // command's world position.
        if (m_pEffectData.checkType != SkillCheckType.Creator)
        {
            setskillleveldata();
            setskillleveldata();
            // When set, the effect is parented to the caster's spawn transform, so it moves with
            // the caster.
            if (_data.m_bUnitSkillTr)
            {
                m_Trans.parent = _data.con.get_SkillAttackData().atk_spwanPos;
                m_Trans.localPosition = _data.con.get_SkillAttackData().atk_spwanPos.localPosition;
                m_Trans.rotation = _data.con.get_SkillAttackData().atk_spwanPos.rotation;
            }
        }

        // A shapeRange of zero or less leaves the prefab's collider size as it is.
        if (m_pUnitSkillData.shapeRange > 0)
        {
            switch (m_pUnitSkillData.shape)
            {
                case SkillShape.Circle:
                    SphereCollider sCol = gameObject.GetComponent<SphereCollider>();
                    if (sCol != null && sCol.radius != m_pUnitSkillData.shapeRange)
                    {
                        sCol.radius = m_pUnitSkillData.shapeRange;
                    }
                    break;
                case SkillShape.Rect:
                    BoxCollider bCol = gameObject.GetComponent<BoxCollider>();
                    // The box side becomes twice the range with the z/x ratio kept, e.g. size
                    // (2,1,4) with range 3 gives x 6 and z 6*(4/2)=12.
                    int nRange = m_pUnitSkillData.shapeRange * 2;
                    if (bCol != null)
                    {
                        if (bCol.size.x != nRange)
                        {
                            Vector3 size = bCol.size;
                            float fRate = size.z / size.x;
                            size.x = nRange;
                            size.z = nRange * fRate;
                            bCol.size = size;
                        }
                    }
                    break;
                case SkillShape.Capsule:
                    CapsuleCollider cCol = gameObject.GetComponent<CapsuleCollider>();
                    if (cCol != null && cCol.height != m_pUnitSkillData.shapeRange)
                    {
                        Vector3 cm = cCol.center;
                        // The center's x offset scales with the height, e.g. height 4, center.x 2
                        // and range 6 give center.x 6*0.5=3.
                        float fRate = (cm.x / cCol.height);
                        cCol.height = m_pUnitSkillData.shapeRange;
                        cm.x = m_pUnitSkillData.shapeRange * fRate;
                        cCol.center = cm;
                    }
                    break;
            }
        }
    }

    protected virtual void OnUpdate() { }

	// Update is called once per frame
	void Update () 
    {
        OnUpdate();
	}
    

    protected virtual void setskillleveldata()
    {
        // Integer Random.Range excludes the upper bound, so the value is 1 to 100.
        int register = UnityEngine.Random.Range(1, 101);

        // Only these damaging types roll crit, and crit stays false when there is no caster.
        if (m_pUnitSkillData.skillType == SkillType.Damage || m_pUnitSkillData.skillType == SkillType.Heal_Atk || 
            m_pUnitSkillData.skillType == SkillType.Damage2 || m_pUnitSkillData.skillType == SkillType.Damage3 || 
            m_pUnitSkillData.skillType == SkillType.Destroy || m_pUnitSkillData.skillType == SkillType.AllDmgSelfBuff)
        {
            m_pUnitSkillData.bCri = false;
            if (m_pUnitSkillData.con != null)
            {
                m_pUnitSkillData.bCri = m_pUnitSkillData.con.check_Cri();
            }
        }
        m_pUnitSkillData.regiValue = register;
    }

    protected void sendAllUnit()
    {
        // A skillType of 0 delivers nothing.
        if (m_pUnitSkillData.skillType == 0)
        {
            return;
        }
        // The tag depends on caster side and skill type; any tag other than the hero tag sends to
        // every monster.
        string target = SkillManager.instance.get_TargetTagName(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData.skillType);
        if (target.Equals(TextData.HERO))
        {
            sendAllHeroUnit();
        }
        else
        {
            sendAllMonUnit();
        }
    }

    void sendAllMonUnit()
    {
        for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
        {
            UnitManager.instance.monUnitList[i].get_UnitEventHandler().addSkillEvent(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData);
        }
    }

    void sendAllHeroUnit()
    {
        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
        {
            UnitManager.instance.heroUnitList[i].get_UnitEventHandler().addSkillEvent(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData);
        }
        // Hero-side deliveries are also passed to BattleManager along with the per-unit events.
        BattleManager.instance.protectedSkillEventDel(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData);
    }


    protected bool sendDamageUnit(GameObject obj)
    {
        if (obj == null || !obj.activeSelf)
            return false;
        bool dmg = false;
        string target = SkillManager.instance.get_TargetTagName(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData.skillType);
        if (obj.CompareTag(target))
        {
            setBoomUnit(obj);
            dmg = true;
        }
        return dmg;
    }


    /// <summary>
    /// Checks against the tag for the given skill type instead of the command's own type.
    /// </summary>
    protected bool sendDamageUnit(GameObject obj, SkillType _skillType)
    {
        string target = SkillManager.instance.get_TargetTagName(m_pUnitSkillData.m_bHeroSkill, _skillType);
        if (obj.CompareTag(target))
        {
            setBoomUnit(obj);
            return true;
        }
        return false;
    }

    protected bool checkTargetUnit(GameObject obj)
    {
        if (obj == null)
            return false;
        bool dmg = false;
        string target = SkillManager.instance.get_TargetTagName(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData.skillType);
        if (obj.CompareTag(target))
        {
            dmg = true;
        }
        return dmg;
    }

    protected void setBoomUnit(GameObject obj)
    {
        // The tagged object must carry a UnitEventHandler, which receives the whole command.
        UnitEventHandler dmgCot = obj.GetComponent<UnitEventHandler>();
        dmgCot.addSkillEvent(m_pUnitSkillData.m_bHeroSkill, m_pUnitSkillData);
    }

    protected void updateCollider()
    {
        if (m_bDestroy)
            return;
        // After checkEndTime the collider is turned off once, so contact callbacks stop firing.
        if (m_pCollider != null && m_nRunTime > m_pEffectData.checkEndTime)
        {
            if (m_pCollider.isTrigger)
            {
                m_pCollider.isTrigger = false;
                m_pCollider.enabled = false;
            }
        }
    }


    public virtual void Release()
    {
        // Repeat calls are ignored, so Destroy is requested only once.
        if (m_bDestroy)
            return;
        m_bDestroy = true;
        Destroy(gameObject);
    }

}
