/*
 * A skill badge. SetData fills the name from the skill table and picks the "SkillType" sprite by
 * icon ID. AddColider adds a 110 by 110 box collider and a tk2dUIItem, so the badge can take
 * touches through the returned item.
 */
using UnityEngine;

public class SkillIcon : MonoBehaviour {

    public TextMesh SkillText;
    public tk2dSprite SkillImage;
    
	void Start ()
    {
	}
	
	void Update ()
    {
	}

    public void SetData(UnitData _unit)
    {
        SkillData skillData = TableDataManager.instance.skillData(_unit.skillIndex);
        SkillText.text = skillData.skillName;
        SkillImage.SetSprite("SkillType" + _unit.skillIconID);
    }

    public tk2dUIItem AddColider()
    {
        BoxCollider col = gameObject.AddComponent<BoxCollider>();
        col.size = new Vector3(110, 110, 1);
        tk2dUIItem item = gameObject.AddComponent<tk2dUIItem>();
        return item;
    }
}
