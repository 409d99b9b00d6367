/*
 * Runs the raid lose screen, using an integer stage counter that add_AniState advances and that
 * zeroes runTime. Stage 0 starts the background and staggered text animations and records each
 * line decoration's start position and a random direction. Stage 1 waits one second. Stage 2 waits
 * autoEndTime or a tap, then calls set_RaidResult. From stage 1 on, the fire decorations sway and
 * the lines bob every frame. ReciveStageEnd, on success, hides the top UI, returns to the world
 * map and, for type 0 stages, counts a loss and sets the tip popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidBattleResultLose : UIBase 
{
	public tk2dSprite[] fireDecoList;
	public tk2dSprite[] lineDecoList;
	public tk2dSprite[] loseTextList;
	public tk2dSprite backImg;

	private const float textGapTime = 0.1f;
	private const float textAniTime = 0.3f;

	private float runTime;
	/// <summary>
	/// 0 sets up, 1 waits, 2 waits for the auto timer or a tap, and 3 and above only keep the
	/// decorations moving.
	/// </summary>
	private int uiAniState = 0;
	private float autoCnt;
	private float autoEndTime = 1f;

	Vector3[] lineDecoOriPos;
	int[] lineDecoRndDir;
	int[] lineDecoRndMoveLen;

	void add_AniState()
	{
		uiAniState ++;
		runTime = 0;
	}

	void Start()
	{
		SoundManager.instance.playFxSound(SoundIndex.in_fail);
	}
	
	void Update () 
	{
		// runTime grows in every stage. add_AniState zeroes it, so stage 1 waits a full second
		// from its own start.
		runTime += Time.deltaTime;

		if(uiAniState == 0)
		{
			AnimateScale.Do( backImg.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.linear, 0.5f, 0f, null);

			for(int i = 0; i < loseTextList.Length; i ++)
			{
				PunchScale.Do(loseTextList[i].gameObject, Vector3.one, textAniTime, textGapTime * i, startDel, endDel);
			}

			lineDecoOriPos = new Vector3[lineDecoList.Length];
			lineDecoRndDir = new int[lineDecoList.Length];
			lineDecoRndMoveLen = new int[lineDecoList.Length];

			for(int i = 0; i < lineDecoList.Length; i ++)
			{
				lineDecoOriPos[i] = lineDecoList[i].transform.localPosition;
				// The integer Range excludes its max and yields 1 to 99, so 50 of the 99 values
				// give +1.
				lineDecoRndDir[i] = UnityEngine.Random.Range(1, 100) <= 50 ? 1 : -1;
				// Every line gets the same travel of 37 units.
				lineDecoRndMoveLen[i] = 37;
			}

			add_AniState();
		}
		else if(uiAniState == 1)
		{
			if(runTime >= 1.0f)
				add_AniState();
		}
		else if(uiAniState == 2)
		{
			autoCnt += Time.deltaTime;
			
			if(autoCnt >= autoEndTime)
			{
				// The stage leaves 2 before set_RaidResult is called, so that call happens once.
				add_AniState();
				BattleManager.instance.set_RaidResult ();
			}
			else
			{
				if(Input.GetMouseButtonDown(0))
				{
					add_AniState();
					BattleManager.instance.set_RaidResult ();
				}
			}
		}

		if( uiAniState > 0 )
		{
			for(int i = 0; i < fireDecoList.Length; i ++)
			{
				// PingPong(t*30, 30) - 15 swings each fire between -15 and 15 degrees, taking one
				// second per sweep.
				fireDecoList[i].transform.rotation = Quaternion.Euler( 0, 0, Mathf.PingPong( Time.time*30, 30 ) - 15 );
			}

			for(int i = 0; i < lineDecoList.Length; i ++)
			{
				// Each line moves 0 to 37 units from its stored position in its chosen direction,
				// at 20 units per second.
				lineDecoList[i].transform.localPosition = lineDecoOriPos[i] + new Vector3( 0, lineDecoRndDir[i] * Mathf.PingPong( Time.time*20, lineDecoRndMoveLen[i] ), 0 );
			}
		}
	}

	private int textCount = 0;

	void startDel( EZAnimation anim )
	{
		if(loseTextList[ textCount ] != null)
			loseTextList[textCount++].gameObject.SetActive(true);
	}
	
	void endDel( EZAnimation anim )
	{
		if(loseTextList[ textCount-1 ] != null)
			loseTextList[textCount-1].gameObject.transform.localScale = Vector3.one;
	}

	void OnDestroy()
	{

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
		
		UIManager.instance.hide_TopUI_InGame(true);
		
		return_WorldMap();
		
		// The type comes from bits 13 and up of SelectStage, and only type 0 counts toward
		// loseCount.
		int type = GameData.SelectStage >> 13;
		if(type == 0)
		{
			GameData.loseCount++;
			BattleManager.instance.set_TipPopup(TipPopupType.None);
		}	
	}
	
	private void return_WorldMap()
	{
		UIManager.instance.release_UI(SoundIndex.menu_button_1);
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.Menu);
		
		UIManager.instance.end_Battle();
	}
}
