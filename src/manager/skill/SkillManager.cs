/*
 * Creates and tracks skill effect objects. A unit skill command is resolved through the skill and
 * effect tables into an effect prefab. The prefab is instantiated under this manager, initialised
 * through BaseSkillControl, and kept in skillList until remove_SkillList destroys them all.
 * get_TargetTagName chooses which side a skill type targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour {

    private List<GameObject> skillList;
    
    private static SkillManager skillMain = null;
    public static SkillManager instance {
        get {
            // When first found, the object's Awake is called by hand so skillList exists even if
            // Unity has not run Awake yet. The m_bAwake guard makes Unity's later call do nothing.
            if (skillMain == null) {
                SkillManager tmp = FindObjectOfType(typeof(SkillManager)) as SkillManager;
                if (tmp != null)
                {
                    tmp.Awake();
                }
                skillMain = tmp;                
            }
            return skillMain;
        }
    }

    public void OnApplicationQuit()
    {
        skillMain = null;
    }

    protected bool m_bAwake;
    private void Awake()
    {
        if (m_bAwake)
            return;

        m_bAwake = true;
        skillMain = this;
        skillList = new List<GameObject>();
        m_Trans = transform;
    }    

	private void Start () {
        
	}

    Transform m_Trans;

	private void Update () {
	}

    public void remove_SkillList()
    {
        foreach (GameObject skill in skillList)
        {
            Destroy(skill);
        }
        skillList.Clear();
    }

    /// <summary>
    /// 스킬 실행
    /// </summary>
    public void runUnitSkill(UnitSkillCmdData data)
    {
        SkillData skill = TableDataManager.instance.skillData(data.skillID);
		SkillEffectTable effectTable = skill != null ? TableDataManager.instance.skillEffectTable(skill.effectTableID) : null;

        if (skill != null && effectTable != null && effectTable.resName(data.m_att).Length >2)
        {
            Object resource = EffectManager.instance.getEffect("Effect_Kakao/" + effectTable.resName(data.m_att));
            if (resource == null)
            {
                Debug.LogError("Effect_Kakao/" + effectTable.resName(data.m_att) + " File Not Found Exception");
                return;
            }

            Vector3 pos = Vector3.zero;

            // The effect spawns at the caster's position when there is one, otherwise at the world
            // origin.
            if (data.con != null && data.con.get_Obj() != null)
            {
                pos = data.con.get_Obj().transform.position;
            }

            GameObject pr_obj = Instantiate(resource, pos, Quaternion.identity) as GameObject;

            pr_obj.transform.parent = m_Trans;
            pr_obj.GetComponent<BaseSkillControl>().InitSkill(data, effectTable);
            skillList.Add(pr_obj);
        }
    }

    /// <summary>
    /// LINK형 스킬 수치 연결
    /// </summary>
    public void makeLinkSkill(UnitSkillCmdData data, SkillEffectTable effectTable)
    {
        Object resource = EffectManager.instance.getEffect("Effect_Kakao/" + effectTable.resName(data.con.get_UnitAtt()));
        if (resource == null)
        {
            Debug.LogError(effectTable.resName(Att.NONE) + " File Not Found Exception" + effectTable.resName(data.con.get_UnitAtt()));
            return;
        }

        GameObject pr_obj = Instantiate(resource) as GameObject;

        pr_obj.transform.parent = m_Trans;
        pr_obj.GetComponent<BaseSkillControl>().InitSkill(data, effectTable);
        skillList.Add(pr_obj);
    }

    /// <summary>
    /// The listed support types target the caster's own side, and all others target the opposite
    /// side. Example: a hero Buff_Atk returns HERO, while a hero skill of any unlisted type returns
    /// MONSTER.
    /// </summary>
    public string get_TargetTagName(bool _bHeroSkill, SkillType _skillType)
    {
        switch (_skillType)
        {
            case SkillType.Heal_Atk:
            case SkillType.Unbeatable:
            case SkillType.AntiMagic:
            case SkillType.AntiDebuff:
            case SkillType.Buff_Move:
            case SkillType.Buff_Atk:
            case SkillType.Buff_Atk_Spd:
			case SkillType.Copy:
				return _bHeroSkill ? TextData.HERO : TextData.MONSTER;

            default:
                return _bHeroSkill ? TextData.MONSTER : TextData.HERO;
        }
    }
}
