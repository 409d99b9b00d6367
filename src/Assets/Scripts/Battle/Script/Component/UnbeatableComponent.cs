// Invincibility for a time: while this component is on the unit, ComponentController.check_Unbeatable turns damage away.
using UnityEngine;

public class UnbeatableComponent : ComponentBase
{
	enum State
	{
		Init,
		Run,
		End
	}

	State state;
	/// <summary>
	/// Seconds of invincibility left: with time 3f it runs out after about 3 seconds of frame
	/// deltas.
	/// </summary>
	float endTime;
	GameObject m_EffectObj;

	public UnbeatableComponent(ComponentController control, float time) : base(control)
	{
		endTime = time;
		init();
	}

	public override void init()
	{
		comType = ComponentType.Unbeatable;
		state = State.Init;
	}

	public override void Update()
	{
		if (state == State.Init)
		{
			// The effect is made on the first Update; destroy removes it only if it exists.
			m_EffectObj = EffectManager.instance.make_MuJuk(controller, false);
			state = State.Run;
		}
		else if (state == State.Run)
		{
			endTime -= Time.deltaTime;
			if (endTime <= 0f)
			{
				// The component takes itself off the unit, which ends the invincibility.
				controller.remove_ComponentInGame(ComponentType.Unbeatable);
				state = State.End;
			}
		}
	}

	public override void destroy()
	{
		if (m_EffectObj != null)
			Object.Destroy(m_EffectObj);
		state = State.End;
	}
}
