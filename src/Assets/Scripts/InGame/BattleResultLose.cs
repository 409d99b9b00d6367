/*
 * Plays the defeat screen and then leaves it in one of two ways. The first Update starts the
 * backdrop scale-in and the staggered letter punches, and stores each line decoration's start
 * position. A counter then steps through states: a one-second wait, then two seconds or a click.
 * On the first defeat it opens the continue menu; otherwise it reports the stage end and returns
 * to the world map when the reply succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResultLose : UIBase {
	public tk2dSprite[] fireDecoList;
	public tk2dSprite[] lineDecoList;
	public tk2dSprite[] loseTextList;
	public tk2dSprite backImg;

	const float textGapTime = 0.1f;
	const float textAniTime = 0.3f;

	float runTime;
	int uiAniState;

	Vector3[] lineDecoOriPos;
	int[] lineDecoRndDir;
	int[] lineDecoRndMoveLen;

	int textCount;

	float autoCnt;

	/// <summary>
	/// Resetting runTime lets each state time itself from its own start.
	/// </summary>
	void add_AniState(){
		uiAniState++;
		runTime = 0.0f;
	}

	void Start () {
		SoundManager.instance.playFxSound (SoundIndex.in_fail);
	}

	void Update () {
		runTime += Time.deltaTime;

		if(uiAniState==0){
			AnimateScale.Do(backImg.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.linear, 0.5f, 0.0f,null,null);

			for(int i=0;i<loseTextList.Length;i++){
				// Letter i starts textGapTime*i later, so the third letter begins at 0.2s.
				// startDel shows the letters through textCount, which relies on the starts firing
				// in index order.
				PunchScale.Do(loseTextList[i].gameObject,Vector3.one, textAniTime, textGapTime*i, startDel, endDel);
			}

			lineDecoOriPos = new Vector3[lineDecoList.Length];
			lineDecoRndDir = new int[lineDecoList.Length];
			lineDecoRndMoveLen = new int[lineDecoList.Length];

			for(int i=0;i<lineDecoList.Length;i++){
				lineDecoOriPos[i] = lineDecoList[i].transform.localPosition;
				// The integer Range returns 1..99, so 50 of the 99 values choose upward.
				lineDecoRndDir[i] = (Random.Range(1,100) <= 50 ) ? 1 : -1;
				lineDecoRndMoveLen[i] = 37;
			}

			add_AniState();
		}else if(uiAniState==1){
			if(runTime >= 1.0f){
				add_AniState();
			}
		}else if(uiAniState==2){

			autoCnt += Time.deltaTime;
			if(autoCnt>=2.0f || Input.GetMouseButtonDown(0)){

				// Moving to state 3 at once keeps this branch from firing again while the request
				// or menu is pending.
				add_AniState();
			
				if(BattleManager.instance.storyContinueCount>0)
				{
					NetManager.instance.SendStageEnd( GameData.SelectStage,0,GameData.killGoblinIdx,0,0,
	                          GameData.selectBattlePartyIndex+1,new netReciveDataDel( ReciveStageEnd ) );
				}else{
					BattleManager.instance.storyContinueCount++;

					UIManager.instance.release_UI(SoundIndex.menu_button_1);
					UIManager.instance.addUIMenu(UI_InfoType.InGame_Continue,SoundIndex.menu_button_1);
				}
			}
		}

		if(uiAniState > 0){
			for(int i=0;i<fireDecoList.Length;i++){
				// PingPong over 0..30 minus 15 swings the fire sprites between -15 and +15
				// degrees.
				fireDecoList[i].transform.rotation = Quaternion.Euler(0.0f,0.0f,Mathf.PingPong(Time.time*30,30)-15);
			}

			// These arrays exist only after state 0, which is why this runs only when uiAniState >
			// 0.
			for(int i=0;i<lineDecoList.Length;i++){
				lineDecoList[i].transform.localPosition = lineDecoOriPos[i] + new Vector3(0.0f,(float)(lineDecoRndDir[i])*Mathf.PingPong(Time.time*20.0f,lineDecoRndMoveLen[i]),0.0f);
			}
		}
	}

	void startDel(EZAnimation anim){
		if(loseTextList[textCount]!=null){
			loseTextList[textCount++].gameObject.SetActive(true);
		}
	}

	void endDel(EZAnimation anim){
		if(loseTextList[textCount-1]!=null){
			loseTextList[textCount-1].gameObject.transform.localScale = Vector3.one;
		}
	}

	void OnDestroy(){
	}

	void ReciveStageEnd ( Dictionary<string, object> data ) {
		int i_result = JsonDecode.toInt("ResultCode", data);
		
        if(i_result != 0)
        {
			PopUpManager.instance.addAlertPopDialog( System.String.Format(TextData.PopUpText[14],NetRequest.StgEnd, i_result) );
			// Going back to state 2 with a cleared timer resends the stage end after two seconds
			// or a click.
			autoCnt = 0;
			uiAniState = 2;
		}else{
            UIManager.instance.hide_TopUI_InGame(true);
			return_WorldMap();

            // Only the bits above the low 13 are kept.
            int nStageID = GameData.SelectStage >> 13;
            if (nStageID == 0)
            {
                // 튜토리얼에서 패배하면 패배 카운트를 증가 시킨다
                GameData.loseCount++;

                BattleManager.instance.set_TipPopup(TipPopupType.None);
            }
		}
	}
	
	void return_WorldMap(){
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		
		BattleManager.instance.set_BattleState( BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.Menu);
        UIManager.instance.end_Battle();
	}
}
