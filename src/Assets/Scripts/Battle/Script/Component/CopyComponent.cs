/*
 * Gives a unit a lifetime that counts down only while a battle, user battle or raid battle is in
 * progress, then kills the unit once.
 */
using UnityEngine;

public class CopyComponent : ComponentBase {
    private enum State
    {
        Init,
        Run,
        End,
    }

    private State state;

    float m_nRunTime;

    public float runTime
    {
        get { return m_nRunTime;}
        set { m_nRunTime = value; }
    }

    public CopyComponent(ComponentController _con)
		:base(_con)
    {
    }	
	
	public override void init ()
    {
		   comType = ComponentType.CopyComponent;
        // Starts directly in Run. runTime must be set through the property by the caller, because
        // its default of 0 kills the unit on the first counted frame.
        state = State.Run;
	}

    public override void Update()
    {
        switch (state)
        {
            case State.Run:
                if (BattleManager.instance.battleState == BattleState.Battle || BattleManager.instance.battleState == BattleState.UserBattle || BattleManager.instance.battleState == BattleState.RaidBattle)
                {
                    runTime -= Time.deltaTime;
                    if (runTime <= 0)
                    {
                        Debug.LogWarning("CopyComponent set_UnitDie");

                        controller.set_UnitDie();
                        // Moving to End stops further set_UnitDie calls.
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
