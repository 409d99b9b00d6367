/*
 * Switches a raid unit's animation by crossfading to the clip for the requested state. A state
 * that is already playing is not restarted, except HIT. DESTROY is only recorded and plays
 * nothing. Each state then gets either a looping or a one-shot wrap mode.
 */
using UnityEngine;

public class RaidAnimationComponent : AnimationComponent
{
    public RaidAnimationComponent(ComponentController _con)
        : base(_con)
    {
    }

    /// <summary>
    /// Returns true only when a clip was actually started. An aniSpeed of 0 means the state's
    /// default speed from m_AniPlaySpeedDic is used.
    /// </summary>
    public override bool set_Animation(AniState state, float aniSpeed = 0)
    {
            if (state != AniState.HIT)//hit는 반복가능하게!!
            {
                if (aniState == state)
                {
                    return false;
                }
            }
            
            // DESTROY becomes the current state without playing anything, and the method reports
            // false.
            if (state == AniState.DESTROY)
            {
                aniState = state;
                return false;
            }
            if (isExistAni(get_AniName(state)) == false)
            {
                Debug.LogWarning(state + "isExistAni == false " + get_AniName(state));
                return false;
            }
            
            
            aniState = state;
            
            // Set to Once before the crossfade. The switch below changes it to Loop for looping
            // states.
            ani.wrapMode = WrapMode.Once;
            aniPlayTime = 0;
            aniName = get_AniName(aniState);
            ani.CrossFade(aniName);
            // For example, an aniSpeed of 1.5 plays at 1.5, while 0 falls back to the dictionary
            // value for the state.
            ani[get_AniName(aniState)].speed = aniSpeed == 0 ? m_AniPlaySpeedDic[aniState] : aniSpeed;

			// REVIVAL, IDLE, RUN, WAITATTACK, STUN, WIN and BOSS_CASTING loop, and the other
			// listed states play once. An unlisted state logs an error, but the method still
			// returns true.
			switch(state)
			{
				case AniState.REVIVAL:
					ani.wrapMode = WrapMode.Loop;
					break;
				case AniState.IDLE:
					ani.wrapMode = WrapMode.Loop;
					break;
				case AniState.RUN:
					ani.wrapMode = WrapMode.Loop;
					break;	
				case AniState.SPAWN:
					break;
				case AniState.WAITATTACK:
					ani.wrapMode = WrapMode.Loop;
					break;
				case AniState.ATTACK:
					break;
				case AniState.SKILL:
					break;
				case AniState.DIE:
					break;
				case AniState.HIT:
					break;
				case AniState.STUN:
					ani.wrapMode = WrapMode.Loop;
					break;
				case AniState.WIN:
					ani.wrapMode = WrapMode.Loop;
					break;
				case AniState.BOSS_CASTING:
					ani.wrapMode = WrapMode.Loop;
					break;
				case AniState.BOSS_SKILL:
					break;
				default :
					Debug.LogError("Unknow set_Animation(AniState state):"+ state);
					break;
			}
			
            return true;
        }
}
