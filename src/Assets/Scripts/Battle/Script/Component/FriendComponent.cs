/*
 * Keeps a friend unit for 30 seconds of normal battle time, showing a countdown on the game UI.
 * When time runs out it hides the countdown and kills the unit.
 */
using UnityEngine;

public class FriendComponent : ComponentBase
{
    private enum State
    {
        Init,
        Run,
        End,
    }

    private State state;

    private float runTime;

    public FriendComponent(ComponentController _con)
		:base(_con)
    {
    }	
	
	public override void init ()
    {
		// A fixed 30-second lifetime. The UI starts at the whole-second value.
		runTime = 30;

         comType = ComponentType.FriendComponent;

        UIManager.instance.m_pGameUI.set_HideFriendTime(false);
        UIManager.instance.m_pGameUI.set_FriendTimeText((int)runTime);

        state = State.Run;
	}

    public override void Update()
    {
        switch (state)
        {
            case State.Run:
                // Time passes only in BattleState.Battle, unlike CopyComponent, which also counts
                // user and raid battles.
                if (BattleManager.instance.battleState == BattleState.Battle)
                {
                    runTime -= Time.deltaTime;
                    UIManager.instance.m_pGameUI.set_FriendTimeText(runTime);

                    // The timer is hidden before the kill, and state End stops repeat calls.
                    if (runTime <= 0)
                    {
                        UIManager.instance.m_pGameUI.set_HideFriendTime(true);

                        Debug.LogWarning("FriendComponent set_UnitDie:" + controller.get_UnitData(UnitDataType.TableID));

                        controller.set_UnitDie();
                        state = State.End;
                    }
                }
                break;
            case State.End:
                break;
        }
    }

	
	public override void destroy ()
    {
	}
	
}
