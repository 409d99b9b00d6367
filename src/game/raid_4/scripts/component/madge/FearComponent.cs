/*
 * Makes a unit flee in random directions for a set time. The constructor sets the duration and
 * calls init, which puts the AI into FEAR. On its first Update it spawns the fear effect. After
 * that it picks a new random destination every second, drags idle or attacking units back into
 * fear, and ends when HP reaches 0 or the timer runs out. set_Destroy asks the controller to
 * remove the component, and destroy returns a still-feared unit to IDLE.
 */
using UnityEngine;

public class FearComponent : MadgeComponent
{
	private Vector3 rndTargetPos;
	
	private float resetPosTime;
	
	public FearComponent(ComponentController control,UnitSkillCmdData cmd ,float timeValue ) : base(control)
	{
        // For example, an nRunTime of 3 and a timeValue of 2 give 6 seconds.
        endTime = cmd.nRunTime * timeValue;
		state = State.Init;
		
		init();
	}
	
	override public void init()
	{
		controller.set_AIState(AIState.FEAR);
		m_MadgeType = MadgeType.Fear;
		resetPosTime = 0f;
		base.init();
	}
	
	private Vector3 get_RndPos()
	{
		// The integer Random.Range gives an offset from -20 to 19 on X and Z, and check_OverMap
		// keeps the result on the map.
		return CastleManager.instance.check_OverMap(controller.get_Pos()+ new Vector3(Random.Range(-20,20),0,Random.Range(-20,20)));
	}
	
	override public void Update()
	{	
		base.Update();
		
		switch(state)
		{
		case State.Init:
			effectObj = EffectManager.instance.make_Fear(controller);
			state = State.Run;
			break;
		case State.Run:
			if(controller.get_UnitData(UnitDataType.Hp)<=0)
			{
				set_Destroy();
				return;
			}
			
			resetPosTime-=Time.deltaTime;
			switch(controller.get_AIState())
			{
			// A unit that slipped back to IDLE or ATTACK is forced back into FEAR and sent
			// running. Other AI states are left alone.
			case AIState.IDLE:
			case AIState.ATTACK:
				controller.set_AIState(AIState.FEAR);
				controller.set_Move(get_RndPos());
                controller.play_Ani(AniState.RUN);
				break;
			case AIState.FEAR:
				// resetPosTime starts at 0, so the first FEAR frame picks a destination at once.
				// After that it repeats every second.
				if(resetPosTime<0f)
				{
					controller.set_Move(get_RndPos());
                    controller.play_Ani(AniState.RUN);
					resetPosTime = 1f;
				}
				break;
			}
			
			endTime-=Time.deltaTime;
			if(endTime<0)
			{
				endTime = 0;
				set_Destroy();
			}
			break;
		}
	}
	
	override public void destroy()
	{
		state = State.End;
		
		// Only a unit still in FEAR is moved to IDLE, so a state set elsewhere, such as death, is
		// kept.
		if(controller.get_AIState()==AIState.FEAR)
		{
			Debug.Log(TextData.White("FEAR Destroy Call AI State FEAR"));
			
			if(controller.check_UnitLive())
			{
				controller.set_AIState(AIState.IDLE);
			}
			else
			{
				Debug.Log("FearComponent set_Destroy Call but UnitDie");
			}
		}
		base.destroy();
		
		if(effectObj!= null)
			GameObject.Destroy(effectObj);
		state = State.End;
	}
	
	/// <summary>
	/// Moves a live unit to IDLE, then removes the component through its MadgeComponent type and
	/// deletes the effect.
	/// </summary>
	public void set_Destroy()
	{
		if(controller.check_UnitLive())
		{
			controller.set_AIState(AIState.IDLE);
		}
		else
		{
			Debug.Log("FearComponent set_Destroy Call but UnitDie");
		}
		
		
		controller.remove_ComponentInGame(ComponentType.MadgeComponent);
		GameObject.Destroy(effectObj);
		state = State.End;
	}
	
}
