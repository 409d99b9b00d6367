/*
 * Timed silence status that works like the anti-magic component. The first Update spawns the
 * silence effect and switches the unit's AI, and later updates count cmd.nRunTime down by frame
 * time. Once it passes zero, the component unregisters itself from the controller and destroys the
 * effect.
 */
using UnityEngine;

public class SilenceComponent : ComponentBase {
	
	
	State state;

	
	private float endTime { get; set; }
	GameObject m_EffectObj;

	public SilenceComponent(ComponentController control, UnitSkillCmdData cmd) : base(control) 
	{
		endTime = cmd.nRunTime;

		this.init ();

	}
	
	public override void init()	// 컴포넌트 생성 시 호출
	{
		comType = ComponentType.SilenceComponent;
		state = State.Init;
	}
	
	
	public override void Update()	// 컴포넌트 사이클 마다 호출
	{
        if (state == State.Init) {
        
			m_EffectObj = EffectManager.instance.make_Silence(controller);
			// A living unit's AI is put back to IDLE when the silence starts; a dead unit's AI
			// state is left as it is and only a log line is written.
			if(controller.check_UnitLive() == true) {
				controller.set_AIState(AIState.IDLE);
			} else {
				Debug.Log("SilenceComponent call init but UnitDie");
			}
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
		controller.remove_ComponentInGame(ComponentType.SilenceComponent);
		Object.Destroy (m_EffectObj);
		state = State.End;
	}
	
	public override void destroy() // 컴포넌트가 파괴되야 하는 시점에 호출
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
