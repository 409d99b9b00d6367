/*
 * Shows a fill gauge for dwMonCnt out of 600. The gauge is either set at once or animated upward
 * by Update at 0.3 per second until it reaches the target, and a full gauge switches the buy
 * button to its on sprite.
 */
using UnityEngine;

public class ShopGageBoxUI : MonoBehaviour {

	public tk2dSprite			  GageButtonIcon	= null;
	public Transform			  GageIcon			= null;
	public tk2dClippedSprite	  GageClipped		= null;

	public tk2dSprite             DwMonCntBuyBtn     = null;

	bool		ChangeUpdateFlag	= false;
	
	float		GageValue;
	float		PerGage;

	void Start()
	{
		
	}
	
	void Update()
	{
		if(ChangeUpdateFlag)
		{
			GageValue += Time.deltaTime * 0.3f;
			if(GageValue>=PerGage){
				GageValue = PerGage;
				ChangeUpdateFlag = false;
			}
			SetGageValue(GageValue);
		}
	}

	public void SetGageInit()
	{
		SetGageInit(GetGage());
	}

	public void SetGageInit(float _value)
	{
		SetGageValue(_value);
	}


	public void SetUpdateGage()
	{
		SetUpdateGage(GetGage());
	}
	public void SetUpdateGage(float _value)
	{
		ChangeUpdateFlag	= true;
		PerGage				= _value;
	}

	void SetGageValue(float _value)
	{
		GageValue = _value;
		GageClipped.ClipRect = new Rect(0,0,_value,1);
		// The icon follows the fill edge: a value of 0 puts it at x=-215 and a value of 1 at
		// x=225.
		GageIcon.localPosition = new Vector3(-215+_value*440,0,-0.1f);
		DwMonCntBuyBtn.SetSprite((_value >= 1.0f)? "Shop_04_on":"Shop_04_off");
	}

	float GetGage()
	{

		return (float)(UserMain.instance.dwMonCnt)/600f;
	}

}
