/*
 * Enchant result popup built on GetFreshUnitUI. The first BringIn copies the static OldInfo into
 * unitOldAttInfo, and every BringIn spawns an effect at a fixed local position.
 */
using UnityEngine;
using static DefineClass;

public class UnitEnchantResultUI : GetFreshUnitUI
{
	public tk2dTextMesh unitOldAttInfo;
	static public string OldInfo;
	
	bool SetTextFlag = false;
	void Start()
	{
	}
	
	void Update()
	{
		TouchCheck();
	}
	
	public override void BringIn()
	{
		base.BringIn();
		if(!SetTextFlag)
		{
			SetTextFlag = true;
			unitOldAttInfo.text = OldInfo;
		}
		
		GameObject AttackEff = EffectManager.instance.make_PangPangEffect( this.transform );
		
		AttackEff.transform.localPosition = new Vector3 (320, 512, 0);
	}


	public override void backPopUp()
	{
		base.backPopUp ();
	}
}
