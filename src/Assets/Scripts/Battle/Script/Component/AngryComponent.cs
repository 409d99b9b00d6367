/*
 * Forces a unit to target a given unit for a scaled duration and shows an anger effect. When the
 * time runs out it restores the unit's previous target and detaches itself from the controller.
 */
using UnityEngine;

public class AngryComponent : MadgeComponent {


    private ComponentController targetUnit;
    private ComponentController preTargetUnit;

    public AngryComponent(ComponentController control, UnitSkillCmdData cmd, float timeValue)
        : base(control)
    {
        // Duration is the command's run time times timeValue, e.g. 3 and 1.5 give 4.5 seconds.
        m_fEndTime = cmd.nRunTime * timeValue;

        targetUnit = cmd.con;

        init();
    }

    public override void init()
    {
        m_MadgeType = MadgeType.Angry;
        state = State.Init;
        base.init();

        // Captured before set_AngryTarget so that set_Destroy can hand back the target the unit
        // had before the override.
        preTargetUnit = controller.get_TargetUnit();
        controller.set_AngryTarget(targetUnit, true);
    }


    public override void Update()
    {
        base.Update();
        switch (state)
        {
            case State.Init:
                effectObj = EffectManager.instance.make_Angry(controller);
                
                state = State.Run;
                break;
            case State.Run:

                endTime -= Time.deltaTime;

                // When endTime drops below zero it is pinned to 0 and the override is undone.
                if (endTime < 0)
                {
                    endTime = 0;
                    set_Destroy();
                }
                    
                break;
        }
    }

    
    public void set_Destroy()
    {
        controller.set_AngryTarget(preTargetUnit, false);
        controller.remove_ComponentInGame(ComponentType.MadgeComponent);

        GameObject.Destroy(effectObj);
        state = State.End;
    }

    public override void destroy()
    {
        base.destroy();

        if (effectObj != null)
        {
            GameObject.Destroy(effectObj);
        }
        state = State.End;
    }
}
