/*
 * Shows a unit's health bar: a fill value, an attribute icon, and a hero or enemy look chosen by
 * index into the DefineClass tables.
 */
using UnityEngine;

public class HpGaugeCon : MonoBehaviour {
	public tk2dSprite attIcon;
	public tk2dUIProgressBar hpProgressBar;

	public tk2dSprite backSprite;
	public tk2dClippedSprite gaugeSprite;

	public TextMesh raidIdText;

	int targetSpriteId;

	public void set_Value(float _value)
	{
		hpProgressBar.Value = _value;
	}

	/// <summary>
	/// Attribute values 1 to 5 select sprites "Att1" to "Att5", and any other value hides the icon.
	/// </summary>
	void set_Att(Att att)
	{
		if((int)att > 0 && (int)att < 6)
			attIcon.SetSprite("Att" + (int)att);
		else
			attIcon.gameObject.SetActive(false);
	}

	public void setUnit(Att att, bool bHero)
	{
		set_Att(att);

		// Index 0 picks the hero entries in each DefineClass table and 1 picks the enemy entries.
		int iIndex = bHero?0:1;

		targetSpriteId = gaugeSprite.GetSpriteIdByName(DefineClass.UnitHpBarSpriteName[iIndex]);

		if(targetSpriteId != gaugeSprite.spriteId)
		{
			targetSpriteId = gaugeSprite.spriteId;
			backSprite.SetSprite(DefineClass.UnitHpBarBackSpriteName[iIndex]);
			gaugeSprite.SetSprite(DefineClass.UnitHpBarSpriteName[iIndex]);
			attIcon.transform.localPosition = DefineClass.UnitHpBarAttPos[iIndex];
			gaugeSprite.transform.localPosition = DefineClass.UnitHpBarPos[iIndex];
		}
	}



}
