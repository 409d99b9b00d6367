/*
 * Moves a unit as part of an attack: a forward dash, a teleport behind its target, or a jump
 * toward its target. The constructor turns start and end frames into seconds, scaled by the
 * inverse of the attack animation speed. Update adds elapsed time to checkTime and dispatches on
 * the type. Each handler moves from Wait to Action to End once its time thresholds pass. In End it
 * calls set_Destroy, which removes the component through the controller. Dash and jump interpolate
 * the position and may swap the agent's enabled state, restoring it when they finish. Teleport
 * snaps the unit straight into place.
 */
using UnityEngine;

public class SPAComponent : ComponentBase
{
	private enum SpaState
	{
		None,
		Wait,
		Action,
		End,
	}
	
	
	private SpaState state;
	
	private SPAType type;
	
	Vector3 targetPos;//목표포지션
	
	Vector3 startPos;//출발포지션
	
	
	private float startTime;
	
	private float endTime;
	
	private float moveLen;

    /// <summary>
    /// bNavEnabled is the agent state used while moving. bPreNavEnabled saves the earlier state so
    /// it can be restored at the end.
    /// </summary>
    private bool bNavEnabled;
    private bool bPreNavEnabled;

	/// <summary>
	/// Seconds since the component started. It is compared against startTime and endTime.
	/// </summary>
	float checkTime;
	
	float totalTime;
	
	float playTime;
	
	Transform objTr;
	
	NavMeshAgent nav;

    AttackData attackData;

    GameObject jumpTagetObj;
	
	public SPAComponent(AttackData _data, ComponentController control, float attackAniSpeed) : base(control)
	{
        // For example, a start frame of 6, an end frame of 18 and an attackAniSpeed of 2 give an
        // attackTime of 0.5. That makes startTime about 0.0999 seconds and endTime about 0.2997
        // seconds.
        float attackTime = 1 / attackAniSpeed;
        attackData = _data;
        type = attackData.spaType;
        startTime = attackData.spaStartFrame * 0.0333f * attackTime;
        endTime = attackData.spaEndFrame * 0.0333f * attackTime;
        moveLen = attackData.spaMoveLen;
        bNavEnabled = attackData.bSpaNavEnabled;
		init();
	}
	
	/// <summary>
	/// Rescales the timings for a new speed. checkTime and playTime are multiplied by the new
	/// factor, so with an aniSpeed of 2, an elapsed 0.2 becomes 0.1.
	/// </summary>
	public void set_SPASpeed(float aniSpeed)
	{
		float attackTime = 1 / aniSpeed;
		
		startTime = attackData.spaStartFrame * 0.0333f * attackTime;
        endTime = attackData.spaEndFrame * 0.0333f * attackTime;

		checkTime *= attackTime;
		playTime *= attackTime;
		totalTime = endTime - startTime;
	}
	
	public override void init()
	{
		checkTime = 0f;
		state = SpaState.Wait;
        playTime = 0;
        totalTime = 0;
		objTr = controller.get_transform;
		nav = controller.get_NavMeshAgent();
		comType = ComponentType.SPAComponent;
		
		// Aggro is reset once, at creation, before any movement happens.
		if(type == SPAType.TeleportReset)
		{
			UnitManager.instance.resetAggro(controller);
		}
	}
	
	/// <summary>
	/// Dash also clears the current target. State None matches no case, so the handlers do nothing
	/// afterwards.
	/// </summary>
	public void set_Destroy()
	{		
		controller.remove_ComponentInGame(ComponentType.SPAComponent);
        if (type == SPAType.Dash)
        {
            controller.resetTargetUnit();
        }
        state = SpaState.None;
	}
	
    public override void destroy()
    {
    }

	
	public override void Update()
	{

		// Time is added before dispatch, so the threshold checks include the current frame.
		checkTime += Time.deltaTime;
		
		switch(type)
		{
			case SPAType.Dash:
				update_Dash();
				break;
			case SPAType.Teleport:
			case SPAType.TeleportReset:
				update_Teleport();
				break;
			case SPAType.TargetJump:
				updateTagetJump();
				break;
		}
	}
	
	void update_Dash()
	{		
		switch (state)
		{
			case SpaState.Wait :
				if(checkTime >= startTime)
				{
					state = SpaState.Action;

					startPos = objTr.position;
					// The destination is fixed from the facing at the moment the action starts.
					targetPos = objTr.position + objTr.forward * moveLen;
					totalTime = endTime - startTime;
					
					if(nav != null)
                    {
                        bPreNavEnabled = nav.enabled;
						nav.enabled = bNavEnabled;
                    }
				}
				break;
				
			case SpaState.Action :

				playTime+=Time.deltaTime;
				// Vector3.Lerp clamps playTime/totalTime to 0..1. For example, with a totalTime of
				// 0.2, a playTime of 0.1 puts the unit halfway, and the result is kept on the map.
				objTr.position = CastleManager.instance.check_OverMap(Vector3.Lerp(startPos,targetPos,playTime/totalTime));

				// The dash ends on checkTime rather than on playTime, and the saved agent state is
				// restored at that point.
				if(checkTime >= endTime)
				{
					state = SpaState.End;				
					if(nav != null)
                    {
						    nav.enabled = bPreNavEnabled;                    
                    }
				}
				break;
				
			case SpaState.End :
				
				set_Destroy();
				
				break;
		}
	}
	
	void update_Teleport()
	{
		// Losing the target skips straight to End this frame, so the component is removed without
		// moving.
		if(controller.get_TargetUnit() == null)
		{
			state = SpaState.End;
		}
		
		switch (state)
		{
			case SpaState.Wait :
				if(checkTime >= startTime)
				{
					GameObject tempTarget = controller.get_TargetUnit().get_Obj();

					// Lands moveLen units behind the target, opposite its facing. For example, a
					// moveLen of 3 lands 3 units behind it.
					targetPos = tempTarget.transform.position - tempTarget.transform.forward * moveLen;
					
					targetPos = CastleManager.instance.check_OverMap(targetPos);
					
					objTr.position = targetPos;
					state = SpaState.Action;
					
					controller.isTeleportMove = true;
				}
				break;
				
			// Action lasts a single frame: the unit turns to face the target, and the component
			// ends on the next frame.
			case SpaState.Action :
				state = SpaState.End;
				controller.set_LookAtTarget(controller.get_TargetUnit().get_Pos());
				break;
				
			case SpaState.End :
				set_Destroy();
				// The flag set on landing is cleared only after the component has been removed.
				controller.isTeleportMove = false;
				break;
		}
	}

    void updateTagetJump()
    {
        switch (state)
        {
            case SpaState.Wait:
                if (checkTime >= startTime)
                {
                    if(controller.get_TargetUnit() == null)
                    {
                        jumpTagetObj = null;
                    }
                    else
                    {
                        jumpTagetObj = controller.get_TargetUnit().get_Obj();
                    }

                    startPos = objTr.position;
                    // With no target, the jump goes straight forward by moveLen.
                    targetPos = objTr.position + objTr.forward * moveLen;

                    if (jumpTagetObj != null)
                    {
                        controller.set_LookAtTarget(controller.get_TargetUnit().get_Pos());
                        // Aims 5 units behind the target. If that spot is farther than moveLen,
                        // the jump falls back to moveLen straight ahead. For example, with a
                        // moveLen of 10 and a distance of 14, the unit jumps 10 units forward.
                        targetPos = jumpTagetObj.transform.position - jumpTagetObj.transform.forward * 5f;
                        float nDistance= Vector3.Distance(startPos, targetPos);
                        Debug.LogError("nDistance : " + nDistance);
                        if (nDistance > moveLen)
                        {
                            targetPos = objTr.position + objTr.forward * moveLen;
                            Debug.LogError("max nDistance : " + Vector3.Distance(startPos, targetPos));
                        }

                    }                    
                    
                    targetPos = CastleManager.instance.check_OverMap(targetPos);
                    totalTime = endTime - startTime;

                    if (nav != null)
                    {
                        bPreNavEnabled = nav.enabled;
                        nav.enabled = bNavEnabled;
                    }

                    state = SpaState.Action;
                }
                break;

            case SpaState.Action:

                playTime += Time.deltaTime;
                objTr.position = CastleManager.instance.check_OverMap(Vector3.Lerp(startPos, targetPos, playTime / totalTime));

                // As with the dash, it ends on checkTime, and the saved agent state is restored.
                if (checkTime >= endTime)
                {
                    state = SpaState.End;
                    if (nav != null)
                    {
                        nav.enabled = bPreNavEnabled;
                    }
                }
                break;

            case SpaState.End:

                set_Destroy();

                break;
        }
    }
}
