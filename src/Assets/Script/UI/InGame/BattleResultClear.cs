/*
 * Plays the stage-clear animation through a per-frame state machine that runs Init, then Play,
 * then End, then SendWait. After the player taps or two seconds pass, it sends a stage-end
 * request. The reply's rewards are applied, and then the UI either opens item selection or
 * requests the stage-completion reward before opening the result screen. A failed request returns
 * the machine to End so the send can happen again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultClear : UIBase 
{
	enum ClearUIState {Init, Play, End, SendWait}
	private ClearUIState clearUIState;

	public tk2dSprite rotateImg; // Rotate Img

	public tk2dSprite[] clearText; // Text Img
	/// <summary>
	/// Timings in seconds. The Play phase lasts endTime, the light effect appears at
	/// makeEffectTime, and text i starts its punch at i*textGapTime.
	/// </summary>
	const float rotateTime = 1f;
	
	const float textGapTime = 0.3f;
	const float textAniTime = 0.5f;
	const float endTime = 2f;
	const float makeEffectTime = 0.9f;
	
	float  rotateSpeed = 50;
	
	public tk2dSprite backImg;
	public GameObject xRotate;

	// 하늘에서 비추는 Angel Effect
	GameObject effectObj;
	
	float runTime; // Running Time.
	/// <summary>
	/// Makes sure the light effect is created only once in each Play phase.
	/// </summary>
	bool bEffect;

	// 2초 뒤 자동 다음 단계 돌입.
	float autoCnt = 0;
	// 텍스트 갯수 카운팅
	int textCount = 0;

	/// <summary>
	/// This resets runTime so each phase measures its own elapsed time.
	/// </summary>
	void set_UIState(ClearUIState state)
	{
		clearUIState = state;
		runTime = 0;
	}
	
	// Use this for initialization
	void Start () 
	{
		SoundManager.instance.playFxSound(SoundIndex.in_success);
		// 진동
		if (UserMain.instance.optionData.vibration == true) { Handheld.Vibrate(); }


	}

	void Update () 
	{
		// The image rotates on every frame in every state at rotateSpeed degrees per second, i.e.
		// 50 per second.
		rotateImg.transform.Rotate(new Vector3(0, 0, Time.deltaTime*rotateSpeed));
		switch(clearUIState)
		{
		case ClearUIState.Init: 
			// 시간은 다시 흐르게...
			TimeManager.instance.set_TimeState(TimeState.Normal);

			// 배경 이미지 STart!
			AnimateScale.Do(backImg.gameObject, EZAnimation.ANIM_MODE.FromTo
				, Vector3.zero, Vector3.one, EZAnimation.spring, rotateTime, 0);
			// 모자 회전 !
			AnimateRotation.Do(xRotate,  EZAnimation.ANIM_MODE.To,
			                     Vector3.one, EZAnimation.expIn, rotateTime, 0);


			// 해당 텍스트 이미지 행동
			for(int i = 0; i < clearText.Length; i++)
			{
				// 큐에 넣기
				PunchScale.Do(clearText[i].gameObject, Vector3.one, textAniTime, textGapTime * i , startDel, endDel);
				
			}
			
			// Init runs for a single frame; every animation it queued then plays on its own timer.
			set_UIState(ClearUIState.Play);
			break;
		case ClearUIState.Play:
			runTime = runTime + Time.deltaTime;
			// After 0.9 s of Play the effect is attached to rotateImg and moved recursively onto
			// the GUI layer.
			if(bEffect == false && 	runTime >= makeEffectTime)
			{
				// 비 추는 에페츠 
				effectObj = EffectManager.instance.make_UIAngelEffect(rotateImg.transform);
				DefineClass.ChangeLayersRecursively(effectObj.transform, TextData.GUILayer);
				bEffect = true;
			}
			if(runTime >= endTime)
			{
				set_UIState(ClearUIState.End);
			}

			break;
		case ClearUIState.End:
				// 자동으로 2초 카운트 시작.
				autoCnt += Time.deltaTime;
				if( autoCnt >= 2 )
				{
					openSelectItemUI();
					
				}else if(Input.GetMouseButtonDown(0)) {
					
					// UI 이벤트가 아닐 때만 진행.
					if(!CameraManager.instance.checkUIEvent(Input.mousePosition))
					{						
						openSelectItemUI();
					}
				}		
				break;
		}
	}

	// AnimateTo DelegateFunction
	void startDel(EZAnimation anim)
	{
		// 텍스트 활성화
		clearText[textCount++].gameObject.SetActive(true);
	}
	
	/// <summary>
	/// This resets the scale of the text most recently activated by startDel, which increments
	/// textCount each time a punch starts.
	/// </summary>
	void endDel(EZAnimation anim)
	{
		clearText[textCount-1].gameObject.transform.localScale = Vector3.one;
	}	

	void openSelectItemUI()
	{
		// The guard blocks a second send while a reply is pending. The state is set directly here,
		// so runTime is not reset.
		if( clearUIState != ClearUIState.SendWait )
		{
			// isClear is 1 only when GameData.bAllLive is true.
			int isClear =  GameData.bAllLive == true ? 1 : 0 ;
			NetManager.instance.SendStageEnd(GameData.SelectStage, 1, GameData.killGoblinIdx, 0, isClear,  GameData.selectBattlePartyIndex + 1, ReciveStageEnd);
			clearUIState = ClearUIState.SendWait;			
		}
	}	

	void ReciveStageEnd(Dictionary<string, object> data)
	{
		int Result =0;
		Result = JsonDecode.toInt("ResultCode", data);
		if(Result != 0)
		{
			// 액션 서버와 통신 관련에서 문제 발생시 
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.StgEnd, Result));
			// autoCnt is reset to zero and the state goes back to End, so a retry waits another 2
			// s or a tap outside the UI.
			autoCnt = 0;
			set_UIState(ClearUIState.End);
			return;
		}
		
		// 스테이지 클리어! 봤어도 잘 보고 오자 그리고 미션 해금됐나 확인 하러오자.
		int stageCase = GameData.SelectStage >> 13;
		if(stageCase == 0 )
		{
			if(TextData.debug)
				Debug.Log(TextData.Yellow("Stage_Clear"));
			MissionManager.instance.AddDateMissionCntCheck(DateMissionType.Stage_Clear, 1);
		}
		else if(stageCase == 1)
		{
			// 타임 던전 클리어
			MissionManager.instance.AddDateMissionCntCheck(DateMissionType.TimeDungeon_Clear, 1);
		}
		else if(stageCase == 2)
		{
			if(TextData.debug)
				Debug.Log(TextData.Yellow("TimeDungeon_Clear"));
		}
		
		InGameItemManager.instance.reciveServerResultReward(data);

		UIManager.instance.release_UI(SoundIndex.NONE);

		// A zero bossTableID first requests the completion reward, and reciveCompleteStgReward
		// then opens the result screen. Any other value opens item selection straight away.
		if(BattleManager.instance.bossTableID == 0)
		{
			NetManager.instance.SendCompleteStageReward(GameData.SelectStage, reciveCompleteStgReward);
		}
		else
		{
			UIManager.instance.addUIMenu(UI_InfoType.InGame_SelectItem, SoundIndex.NONE);
		}
	}

	void reciveCompleteStgReward(Dictionary<string, object> _data)
	{
		int Result =0;
		Result = JsonDecode.toInt("ResultCode", _data);
		if(Result != 0)
		{
			// 액션 서버와 통신 관련에서 문제 발생시 
			PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.ComStgRwd, Result));
			return;
		}
		
		// The rewards in this second reply are applied before the battle is released and the
		// result UI opens.
		InGameItemManager.instance.reciveServerResultReward(_data);
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		UIManager.instance.newUIMenu(UI_Type.ResultUI, UI_InfoType.StageClearUI, SoundIndex.menu_button_1);
	}
}
