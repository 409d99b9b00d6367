// The time bomb that a GrabAndBoom skill leaves on a unit: after the skill's boom time it explodes for the skill's damage.
using UnityEngine;

public class TimeBoomComponent : ComponentBase
{
	enum State
	{
		Init,
		Run,
		End
	}

	State state;
	UnitSkillCmdData m_Cmd;
	float endTime;
	GameObject m_IconObj;

	public TimeBoomComponent(ComponentController control, UnitSkillCmdData cmd) : base(control)
	{
		m_Cmd = cmd;
		// Seconds left until the blast, counted down by Time.deltaTime.
		endTime = cmd.boomTime;
		init();
	}

	public override void init()
	{
		comType = ComponentType.TimeBoomComponent;
		state = State.Init;
	}

	public override void Update()
	{
		if (state == State.Init)
		{
			// The icon is made on the first Update, not in the constructor.
			m_IconObj = EffectManager.instance.make_BoomIcon(controller);
			state = State.Run;
		}
		else if (state == State.Run)
		{
			endTime -= Time.deltaTime;
			if (endTime <= 0f)
			{
				// State goes to End first, so any later Update does nothing.
				state = State.End;
				controller.remove_ComponentInGame(ComponentType.TimeBoomComponent);
				// If the unit has already died, the bomb goes away with no effect and no damage.
				if (controller.check_UnitLive())
				{
					// The blast effect object is destroyed 1 second after it is made.
					Object.Destroy(EffectManager.instance.make_BoomEffect(controller), 1f);
					controller.set_Damage(new DamageData(m_Cmd.damage, m_Cmd.skillAtt, m_Cmd.bCri, m_Cmd.con));
				}
			}
		}
	}

	public override void destroy()
	{
		if (m_IconObj != null)
			Object.Destroy(m_IconObj);
		state = State.End;
	}
}
