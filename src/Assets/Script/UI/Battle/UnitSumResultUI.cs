/*
 * Shows the units from the static RefUnit list as small looping-animation models, then moves on to
 * another UI after a delay. BringIn reads the static fields NetxtUi, UiNextTimer and RefUnit, so
 * they must be set before it runs. Update counts DelayTimer down and then calls EndEffect, which
 * restores the top UI and the unit selection, closes this UI and opens the stored next one.
 */
using UnityEngine;

public class UnitSumResultUI : UIBase
{
	public static UI_InfoType	NetxtUi				= default(UI_InfoType);
	public static float			UiNextTimer			= default(float);
	/// <summary>
	/// Seconds until EndEffect runs; stays 4.4 unless BringIn finds a positive UiNextTimer.
	/// </summary>
	private float				DelayTimer			= 4.4f;

	private UnitData			SumResultUnit		= null;
	private UnitData[]			RefResultUnit		= null;
	private UI_InfoType			m_NetxtUi			= default(UI_InfoType);

	public	Transform[]	UnitParent;
	private bool[]		AniPlayFlag;

	public static UnitData[]	RefUnit				= null;

	/// <summary>
	/// Models with no Animation found at spawn; Update retries them each frame.
	/// </summary>
	private GameObject[]		ObjList				= null;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		//! 修改是否要播放结算动画的方式
		if (ObjList != null)
		{
			for (int i = 0; i < ObjList.Length; i++)
			{
				if (ObjList[i] != null)
				{
					Animation	mAnimation = ObjList[i].GetComponentInChildren<Animation>();
					if (mAnimation != null)
					{
						mAnimation.Play(TextData.Unit_AniName[1]);
						mAnimation.wrapMode = WrapMode.Loop;
						// Clearing the slot keeps later frames from restarting the loop.
						ObjList[i] = null;
					}
				}
			}
		}

		if (DelayTimer > 0f)
		{
			DelayTimer -= Time.deltaTime;
			if (DelayTimer <= 0f)
			{
				// Clamping to zero makes the outer check fail afterwards, so EndEffect runs only
				// once.
				DelayTimer = 0f;

				EndEffect();
			}
		}
	}

	public override void BringIn ()
	{
		base.BringIn ();

		if(UiNextTimer > 0)
		{
			DelayTimer = UiNextTimer;
		}
		
		UIManager.instance.hide_TopUI(true);


		SumResultUnit = GameData.selectUnitData;
		// Copied here, so later changes to the static NetxtUi do not change where EndEffect goes.
		m_NetxtUi = NetxtUi;
		
		RefResultUnit = new UnitData[RefUnit.Length];
		//! 数组申请最开始  申请为和参战角色数组个数
		ObjList = new GameObject[RefUnit.Length];
		// UnitParent needs at least RefUnit.Length entries.
		for( int i= 0; i < RefUnit.Length; i++ )
		{
			RefResultUnit[i] = RefUnit[i];
			GameObject mObj =  UniObjManager.instance.CreateObject(RefResultUnit[i],UnitParent[i], false);

			//! 缩小物体大小 根据界面布局要保证显示中心
			mObj.transform.localScale = Vector3.one * 0.005f;
			Animation mAnimation = mObj.GetComponentInChildren<Animation>();
			if (mAnimation != null)
			{
				mAnimation.Play(TextData.Unit_AniName[1]);
				mAnimation.wrapMode = WrapMode.Loop;
			}
			else
			{
				ObjList[i] = mObj;
			}
		}
	}

	void EndEffect()
	{
		UIManager.instance.hide_TopUI(false);
		// Puts back the selection saved in BringIn.
		GameData.selectUnitData = SumResultUnit;
		
		UIManager.instance.release_UI(SoundIndex.NONE);
		UIManager.instance.addUIMenu(m_NetxtUi, SoundIndex.menu_button_1);
	}
}
