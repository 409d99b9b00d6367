// The girl at the castle gate whom the heroes protect: plays her spawn, hit, skill, win, lose and revival motions for BattleManager.
using UnityEngine;

public class ProtectedObjectControl : MonoBehaviour
{
	public GameObject obj;

	Animation ani;
	/// <summary>
	/// Holds the last requested motion even when no Animation was found.
	/// </summary>
	AniState aniState = AniState.None;

	public void Init()
	{
		ani = obj.GetComponentInChildren<Animation>();
		aniState = AniState.None;
	}

	public AniState get_AniState()
	{
		return aniState;
	}

	void play_Ani(AniState state, WrapMode mode)
	{
		aniState = state;
		// Without an Animation the state is still recorded, so Update turns a one-shot state back
		// to IDLE on the next frame.
		if (ani == null)
			return;
		// TextData.Unit_AniName is indexed by the AniState value.
		string aniName = TextData.Unit_AniName[(int)state];
		ani.wrapMode = mode;
		ani.CrossFade(aniName);
	}

	void Update()
	{
		// One-shot motions fall back to a looping IDLE once they finish; WIN (Loop) and DIE
		// (ClampForever) are left as they are.
		switch (aniState)
		{
			case AniState.SPAWN:
			case AniState.HIT:
			case AniState.SKILL:
			case AniState.REVIVAL:
				if (ani == null || ani.isPlaying == false)
					play_Ani(AniState.IDLE, WrapMode.Loop);
				break;
		}
	}

	public void set_Spawn()
	{
		play_Ani(AniState.SPAWN, WrapMode.Once);
	}

	public void set_HitGirl()
	{
		// A hit never interrupts the death or skill motion.
		if (aniState == AniState.DIE || aniState == AniState.SKILL)
			return;
		play_Ani(AniState.HIT, WrapMode.Once);
	}

	public void set_SkillGirl()
	{
		play_Ani(AniState.SKILL, WrapMode.Once);
	}

	public void set_WinGir()
	{
		play_Ani(AniState.WIN, WrapMode.Loop);
	}

	public void set_DieGirl()
	{
		// ClampForever holds the last frame of the death motion.
		play_Ani(AniState.DIE, WrapMode.ClampForever);
	}

	public void set_Revival()
	{
		play_Ani(AniState.REVIVAL, WrapMode.Once);
	}
}
