/*
 * Shows a round-start countdown. Start scales the backing sprite in, writes endCountTime into the
 * text and enters Play at once. Update then moves uiAniState through a 0.3 s delay, one tick for
 * each whole second, and a closing 0.5 s pause. End releases the UI and sets the battle state to
 * UserBattle.
 */
using UnityEngine;

public class RoundStartUI : UIBase 
{
	private enum UIState
	{
		Init,
		Play,
		End,
	}

	UIState uiState;

	public tk2dSprite startBackImg;
	public tk2dSprite secondTextImg;
	public tk2dSprite infoImg;
	public tk2dTextMesh countNumText;

	int roundCountNum = 0;
	/// <summary>
	/// The tick comparisons cast this to int, so any fractional part is dropped.
	/// </summary>
	float endCountTime = 3;

	int uiAniState = 0;
	float runTime;

	void set_UIState( UIState state )
	{
		uiState = state;

		switch(uiState)
		{
		case UIState.Init :

			AnimateScale.Do( startBackImg.gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(1,0,1), Vector3.one, EZAnimation.expOut, 0.5f, 0f, null);

			countNumText.text = endCountTime.ToString();
			countNumText.Commit();

			// Play has no setup of its own; Update drives the countdown from here on.
			set_UIState(UIState.Play);
			break;

		case UIState.Play :

			break;

		case UIState.End :

			UIManager.instance.release_UI(SoundIndex.NONE);
			BattleManager.instance.set_BattleState(BattleState.UserBattle);

			break;
		}
	}

	void add_AniState()
	{
		uiAniState ++;
		// Each stage times itself from zero, so the thresholds below count from that stage's
		// start.
		runTime = 0;
	}

	void Start()
	{
		set_UIState( UIState.Init );
	}
	
	void Update () 
	{
		if(uiState == UIState.Play)
		{
			runTime += Time.deltaTime;

			if(uiAniState == 0)
			{
				if( runTime >= 0.3f	)
				{
					add_AniState();
					countNumText.transform.localScale = Vector3.one;

					AnimateScale.Do(countNumText.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, new Vector3(1,0,1), EZAnimation.expIn, 0.9f, 0f, null);
				}
			}
			else if(uiAniState == 1)
			{
				// With endCountTime 3, the text shows 2 at 1 s and 1 at 2 s. At 3 s the panel
				// scales away instead of showing 0.
				if ( (int)runTime > roundCountNum )
				{
					roundCountNum ++;
					if(roundCountNum >= (int)endCountTime)
					{
						AnimateScale.Do( startBackImg.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, new Vector3(1,0,1), EZAnimation.expOut, 0.5f, 0f, null);

						add_AniState();
					}
					else
					{
						int num = (int)endCountTime - roundCountNum;
						countNumText.text = num.ToString();
						countNumText.Commit();
						countNumText.transform.localScale = Vector3.one;

						AnimateScale.Do(countNumText.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, new Vector3(1,0,1), EZAnimation.expIn, 0.9f, 0f, null);
					}
				}
			}
			else if(uiAniState == 2)
			{
				if(runTime >= 0.5f)
				{
					set_UIState(UIState.End);
				}
			}
		}
	}
}
