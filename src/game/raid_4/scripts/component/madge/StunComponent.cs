/*
 * Stuns a unit for nRunTime × timeValue seconds. init forces the AI into STUN. Update spawns the
 * stun effect on the first frame, then keeps putting the unit back into STUN whenever its AI moves
 * to move, attack, wait-attack, skill or idle. It ends when HP reaches 0 or the timer expires.
 * set_Destroy returns a live unit to IDLE and removes the component.
 */
using UnityEngine;

public class StunComponent : MadgeComponent
{
	public StunComponent(ComponentController control,UnitSkillCmdData cmd,float timeValue) : base(control)
	{
        endTime = cmd.nRunTime * timeValue;
		
		init();
	}
	
	override public void init()
	{
		controller.set_AIState(AIState.STUN);
		m_MadgeType = MadgeType.Stun;	

		// The stage is reset here rather than in the constructor, so each call to init starts the
		// effect over.
		state = State.Init;
		
		base.init();
	}
	
	override public void Update()
	{
		base.Update();
		
		switch(state)
		{
		case State.Init:
			effectObj = EffectManager.instance.make_Stun(controller);
			state = State.Run;
			break;
		case State.Run:
			if(controller.get_UnitData(UnitDataType.Hp) <= 0)
			{
				set_Destroy();
				return;
			}
			
			// The timer is reduced before the state check and tested after it, so the last frame
			// reapplies STUN before set_Destroy changes it to IDLE.
			endTime-=Time.deltaTime;
			
			AIState st = controller.get_AIState();
			switch(st)
			{
			case AIState.MOVE:
			case AIState.ATTACK:
			case AIState.WAITATTACK:
			case AIState.SKILL:
			case AIState.IDLE:
				if(controller.check_UnitLive())
				{		
					controller.set_AIState(AIState.STUN);
				}
				else
				{
					Debug.LogError("StrunComponent set_AIState(AIState.STUN)");
				}
				
				break;
			}
			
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
		
		// Reverts only if the unit is still stunned, so a state set by another system is left in
		// place.
		if(controller.get_AIState()==AIState.STUN)
		{
			if(controller.check_UnitLive())
			{
				controller.set_AIState(AIState.IDLE);
			}
		}
		base.destroy();
		
		if(effectObj!= null)
			GameObject.Destroy(effectObj);
	}
	
	public void set_Destroy()
	{
		if(controller.check_UnitLive())
		{
			controller.set_AIState(AIState.IDLE);
		}
		
		
		controller.remove_ComponentInGame(ComponentType.MadgeComponent);
		GameObject.Destroy(effectObj);
		state = State.End;
	}
}
