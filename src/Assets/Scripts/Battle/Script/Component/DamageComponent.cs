/*
 * Shows hit feedback for a unit: a hit effect at a damage transform and, unless the low option is
 * on, a short red tint.
 */
using UnityEngine;

public class DamageComponent : ComponentBase {	

	private float hitColorEndTime;
	private Color hitColor;

    private Vector3 m_headPos;
	public Vector3 headPos{get{return m_headPos;}}

	private Transform tr;
	private GameObject parentObj;

    private bool bDestroy = false;

	public DamageComponent(ComponentController _con)
		:base(_con)
    {
    }	
	
	public override void init ()
    {

		// Prefers the event handler's damage transform and falls back to the unit's root transform
		// when none is given.
		if (controller.get_UnitEventHandler() != null)
			tr = controller.get_UnitEventHandler().damageTrnas;

		parentObj = controller.get_Obj();

		if (tr == null)
			tr = parentObj.transform;


		// Head height is scale.x times nav height times 0.8, e.g. scale 1.5 and height 2 give 2.4
		// above the origin.
		float headPosY = controller.get_Obj().transform.localScale.x * controller.get_NavHeight();
		headPosY *= 0.8f;
		m_headPos = new Vector3(0,headPosY,0);
		hitColor = Color.red;
		hitColorEndTime = 0.2f;
	}

    public override void Update()
    {

    }

    public override void destroy()
    {
        // After this, showDamage logs and returns instead of playing effects.
        bDestroy = true;
    }
	
	
	public void showDamage(bool bHero, int damage, Att attackerAtt, DamageEffType type, bool bSangsung)
    {	
        if (bDestroy == true)
        {
            UnityEngine.Debug.LogError("bDestory");
            return;
        }

        if (parentObj == null)
        {
            UnityEngine.Debug.LogError("showDamage parentObj is Null");
            return;
        }

        if (this == null)
        {
            UnityEngine.Debug.LogError("showDamage this is Null");
            return;
        }

        if (tr == null)
        {
            UnityEngine.Debug.LogError("showDamage tr is Null");
            return;
        }

		// The effect receives the damage transform with its current position and rotation, plus
		// the attacker attribute and effect type.
		EffectManager.instance.playMonsterHitEffect(
			tr, 
			tr.position,
			tr.rotation,
			bHero,
			damage,
			attackerAtt,
			type,
            bSangsung);

        // The tint lasts hitColorEndTime, 0.2 seconds, in red.
        if (UserMain.instance.optionData.LowOption == false)
        {
            controller.change_ColorByTime(hitColorEndTime, hitColor);
        }
	}

}
