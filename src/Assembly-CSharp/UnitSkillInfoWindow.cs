/*
 * Fills the skill panel from the unit's skill table row, with name, description, icon, level and
 * cool time; when the unit has no skill data it shows the basic-attack text and hides the icon and
 * name.
 */
using UnityEngine;

public class UnitSkillInfoWindow : MonoBehaviour
{
	public tk2dSprite skillIcon;
	public TextMesh skillNameText;
	public TextLabel skillInfoText;
	public TextMesh skillCoolTimeText;
	public TextMesh skillLevelText;

	public void set_UnitData(UnitData unitData)
	{
		SkillData skillData = TableDataManager.instance.skillData(unitData.skillIndex);

		skillIcon.gameObject.SetActive(true);
		skillNameText.gameObject.SetActive(true);
		
		float coolTime = 0;

		if (skillData != null)
		{
			skillNameText.text = skillData.skillName;
			// The level is passed minus one, so level 1 reads description entry 0.
			skillInfoText.text = skillData.skillInfo(unitData.skillLevel - 1);
			coolTime = unitData.skillDelay;
		}
		else
		{
			skillNameText.text = TextData.GlovalText[61];//기본공격
			skillInfoText.text = TextData.GlovalText[61];
			skillIcon.gameObject.SetActive(false);
			skillNameText.gameObject.SetActive(false);
		}
		string spriteName = "SkillType" + unitData.table.skillIconIndex;
		skillIcon.SetSprite(spriteName);

		if (skillLevelText != null)
		{
			skillLevelText.text = string.Format(TextData.PopUpText[2], unitData.skillLevel);
		}

		if (skillCoolTimeText != null)
		{
			// "##.#" forces no digit, so 2.5 shows "2.5", 0.5 shows ".5" and 0 shows an empty
			// string.
			skillCoolTimeText.text = string.Format(TextData.GlovalText[8], coolTime.ToString("##.#"));
		}
	}
}
