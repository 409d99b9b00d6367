/*
 * Result screen variant that hides SumFailObj before the base BringIn when the title sprite is
 * "Hero_37"; Update polls TouchCheck.
 */
using UnityEngine;

public class UnitSumFreshUI : GetFreshUnitUI
{
	public GameObject	SumFailObj;		// 합성 실패 타이틀이라는 것을 알아야 한다.

	public override void BringIn () {
		if( !string.IsNullOrEmpty(TitleSpriteName) && TitleSpriteName == "Hero_37" ) {
			SumFailObj.SetActive(false);
		}

		base.BringIn();
	}
	
	void Start() {
	}
	
	void Update() {
		TouchCheck();
	}
}
