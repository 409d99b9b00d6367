/*
 * Timed status component that shows the EffectManager anti-magic effect on the controller's unit.
 * The first Update spawns the effect, and later updates count the cmd.nRunTime duration down by
 * frame time. Once it drops below zero, set_Destroy unregisters the component and removes the
 * effect. destroy removes only the effect.
 */
using UnityEngine;

public class AntiMagicComponent : ComponentBase {

	
	State state;
	
	private float endTime { get; set; }
	GameObject m_EffectObj;

	public AntiMagicComponent(ComponentController control, UnitSkillCmdData cmd) : base(control) 
	{
		endTime = cmd.nRunTime;

		this.init ();
	}
	
	public override void init()
	{
		comType = ComponentType.AntiComponent;
		state = State.Init;
	}
	
	
	public override void Update()
	{
		if(state == State.Init) {
			m_EffectObj = EffectManager.instance.make_AntiMagic(controller);
			state = State.Run;
		} else if(state == State.Run) {
			endTime -= Time.deltaTime;
			if(endTime < 0f) {
				endTime = 0f;
				set_Destroy();
			}
		}	
	}
	
	public void set_Destroy() {
		controller.remove_ComponentInGame(ComponentType.AntiComponent);
		Object.Destroy (m_EffectObj);
		state = State.End;
	}
	
	public override void destroy()
	{
		if (m_EffectObj != null) {
			Object.Destroy (m_EffectObj);
		}
		state = State.End;
	}
	enum State {
		Init,
		Run,
		End
	}


}
