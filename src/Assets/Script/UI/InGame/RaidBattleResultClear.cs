/*
 * Runs the raid clear screen. Start plays the success sound and vibrates if that option is on, and
 * Update spins rotateImg every frame while it steps through Init, Play and End. Init starts the
 * background, rotation and staggered text animations. Play spawns a one-time effect at 0.9s and
 * ends at 2s. End opens the card-open result menu after one second or on a tap. ReciveStageEnd and
 * reciveCompleteStgReward handle server replies: they check ResultCode, count missions by stage
 * type, apply rewards, and then either request the stage completion reward or open item selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidBattleResultClear : UIBase 
{
	private enum ClearUIState
	{
		Init,
		Play,
		End,
		SendWait,
	}

	public tk2dSprite rotateImg;
	public tk2dSprite[] clearText;
	public tk2dSprite backImg;
	public GameObject xRotate;

	/// <summary>
	/// The field defaults to Init, the first enum value, so the first Update starts the intro
	/// animations.
	/// </summary>
	ClearUIState clearUIState;

	private const float rotateTime 		= 1.0f;
	private const float textGapTime 	= 0.3f;
	private const float textAniTime 	= 0.5f;
	private const float endTime 		= 2f;
	private const float makeEffectTime	= 0.9f;
	private const float rotateSpeed 	= 50;

	GameObject effectObj;
	
	private float runTime;
	private bool bEffect;
	private float autoCnt;
	private float autoEndTime = 1f;

	void set_UIState( ClearUIState state )
	{
		clearUIState = state;
		// Zeroing runTime on each transition makes Play's thresholds count from the moment Play
		// begins.
		runTime = 0;
	}

	void Start()
	{
		SoundManager.instance.playFxSound (SoundIndex.in_success);

		if(UserMain.instance.optionData.vibration)
			Handheld.Vibrate();
	}

	void Update ()
	{		
		// The spin is 50 degrees per second, whatever the state.
		rotateImg.transform.Rotate(new Vector3(0, 0, Time.deltaTime * rotateSpeed));

		if (clearUIState == ClearUIState.Init)
		{
			TimeManager.instance.set_TimeState (TimeState.Normal);

			AnimateScale.Do( backImg.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.spring, 1.0f, 0f, null);
			AnimateRotation.Do( xRotate, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.expIn, 1.0f, 0f, null);

			for(int i = 0; i < clearText.Length; i ++)
			{
				// Text i starts its punch after 0.3*i seconds, so the third text starts at 0.6s.
				// startDel and endDel share textCount and rely on these rising delays to fire in
				// index order.
				PunchScale.Do(clearText[i].gameObject, Vector3.one, textAniTime, textGapTime * i, startDel, endDel);
			}

			set_UIState(ClearUIState.Play);
		}
		else if (clearUIState == ClearUIState.Play)
		{
			runTime += Time.deltaTime;

			// 이펙트 생성 - Realease 종료, Waiting 시간 체크
			if( !bEffect && makeEffectTime <= runTime ) 
			{
				effectObj = EffectManager.instance.make_UIAngelEffect( rotateImg.transform );
				DefineClass.ChangeLayersRecursively( effectObj.transform, TextData.GUILayer );

				bEffect = true;
			}

			if( endTime <= runTime)
				set_UIState(ClearUIState.End);
		}
		else if (clearUIState == ClearUIState.End)
		{
			// autoCnt is not reset by set_UIState, so it only accumulates while in End.
			autoCnt += Time.deltaTime;
			
			if(autoCnt >= autoEndTime)
			{
				openSelectItemUI();
			}
			else
			{
				// A tap skips the wait unless checkUIEvent reports it landed on UI.
				if(Input.GetMouseButtonDown(0) && !CameraManager.instance.checkUIEvent(Input.mousePosition))
					openSelectItemUI();
			}
		}
	}

	private int textCount = 0;
	void startDel( EZAnimation anim )
	{
		clearText[textCount++].gameObject.SetActive(true);
	}
	
	void endDel( EZAnimation anim )
	{
		// This restores the scale of the text most recently activated by startDel.
		clearText[textCount-1].gameObject.transform.localScale = Vector3.one;
	}

	private void openSelectItemUI()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		UIManager.instance.addUIMenu(UI_InfoType.RaidResultCardOpenUI, SoundIndex.menu_button_1);
	}

	// 서버 스테이지 종료 리시브.
	void ReciveStageEnd( Dictionary<string, object> data )
	{
		int code = JsonDecode.toInt("ResultCode", data);
		
		if(code != 0) 
		{
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.StgEnd, code));
			return;
		}
		
		// Bits from 13 up give the stage type. For example, SelectStage 8192 gives 1 and counts a
		// TimeDungeon_Clear mission, while 0 to 8191 give 0 and count Stage_Clear. Type 2 only
		// logs.
		int type = GameData.SelectStage >> 13;
		if(type == 0)
		{
			if(TextData.debug)
				Debug.Log(TextData.Yellow("Stage_Clear"));
			MissionManager.instance.AddDateMissionCntCheck(DateMissionType.Stage_Clear);
		}
		else if(type == 1)
		{
			MissionManager.instance.AddDateMissionCntCheck(DateMissionType.TimeDungeon_Clear);
		}
		else if(type == 2)
		{
			if(TextData.debug)
				Debug.Log(TextData.Yellow("TimeDungeon_Clear"));
		}
		
		InGameItemManager.instance.reciveServerResultReward(data);
		
		UIManager.instance.release_UI(SoundIndex.NONE);
		
		if(BattleManager.instance.bossTableID == 0) // 보스 스테이지가 아니면 스테이지 클리어확인
		{
			// The reply goes to reciveCompleteStgReward, which applies a second reward set and
			// opens the clear UI.
			NetManager.instance.SendCompleteStageReward(GameData.SelectStage, reciveCompleteStgReward);
		}
		else // 보스 스테이지는 승리 팝업/tip 팝업/item 선택 팝업 바로 다음단계로.
		{
			UIManager.instance.addUIMenu(UI_InfoType.InGame_SelectItem, SoundIndex.NONE);
		}
	}
	
	// 스테이지 Complete 리시브.
	void reciveCompleteStgReward( Dictionary<string, object> _data )
	{
		int code = JsonDecode.toInt("ResultCode", _data);
		if(code != 0)
		{
			// On a nonzero code only the alert is shown, and no result UI is opened.
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.ComStgRwd, code));
			return;
		}
		
		InGameItemManager.instance.reciveServerResultReward(_data);
		
		// 스테이지면 스테이지 클리어 UI
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		UIManager.instance.newUIMenu(UI_Type.ResultUI, UI_InfoType.StageClearUI, SoundIndex.menu_button_1);
	}
	

}
