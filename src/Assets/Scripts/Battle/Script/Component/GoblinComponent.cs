/*
 * Gives a goblin unit 30 seconds in any battle state. When time runs out, a living goblin is
 * switched to the DIE AI state and the battle manager's goblin flag is set.
 */
using UnityEngine;

public class GoblinComponent : ComponentBase {
    private enum State
    {
        Init,
        Run,
        End,
    }

    private State state;

    private float runTime;

    public GoblinComponent(ComponentController _con)
        : base(_con)
    {
    }

    public override void init()
    {
        runTime = 30;

        comType = ComponentType.GoblinComponent;

        state = State.Run;
    }

    public override void Update()
    {
        switch (state)
        {
            case State.Run:
                runTime -= Time.deltaTime;
                if (runTime <= 0)
                {
                    Debug.LogError("Goblin Time Over ===================");
                    // For a goblin that is already dead the flag stays unset, but the timer still
                    // ends.
                    if (controller.check_UnitLive())
                    {
                        controller.set_AIState(AIState.DIE);
                        BattleManager.instance.bRunGoblin = true;
                    }
                    state = State.End;
                }
                break;
            case State.End:
                break;
        }
    }


    public override void destroy()
    {
    }

}
