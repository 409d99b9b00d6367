/*
 * Keeps a unit's timed buffs and debuffs and recalculates the stats they change. init creates or
 * clears the buff list and the per-type counters, and it must run before add_Buff or Update.
 * add_Buff records a BuffData, passes destroy_Buff to it as its destroy callback, spawns a visual
 * effect and calls reset_Data. reset_Data rebuilds one stat from the controller's original value
 * and every remaining buff. The binding effect object is shared state: reset_Data and destroy
 * remove it.
 */
using UnityEngine;
using System.Collections.Generic;

#region BuffController
public class BuffController : ComponentBase 
{
	
	List<BuffData> buffList;
	/// <summary>
	/// Counts the active buffs per BuffSkillType, indexed by the enum value. init sizes it to 8, so
	/// every buff type used must cast to an int below 8.
	/// </summary>
	int[] buffEffectNum;
    GameObject bindingObj;

	public BuffController (ComponentController _con):base (_con)
    {
    }

	#region BuffController Init
	/// <summary>
	/// On the first call this allocates the list and counters. On later calls it tears down every
	/// existing buff and then zeroes all counters.
	/// </summary>
	public override void init() 
	{
		if (buffList != null) 
		{
			// Walks backward because destroy_Buff removes the entry from buffList.
			for(int i = buffList.Count -1; i >= 0; i--) 
			{
				destroy_Buff(buffList[i]);
			}
			buffList.Clear();
		}
		else 
		{
			buffList = new List<BuffData>();
			buffEffectNum = new  int[8];
		}
		for(int i=0; i<buffEffectNum.Length; i++)
		{
			buffEffectNum[i] = 0;
		}
	}

	public void destroy_Buff(BuffData data)
	{
		BuffSkillType buffType = data.buffSkillType;
		if(data == null)
		{
			Debug.LogError ("destroy_Buff Data is Null");
		}
		buffEffectNum [(int)buffType] --;
		data.Destroy ();
		buffList.Remove (data);
		// Recalculates only after the buff has left the list, so the removed modifier no longer
		// affects the stat.
		reset_Data (buffType);
	}
    
	public void add_Buff(BuffSkillType buffSkilltype, BuffType bufftype, float value, float endTime) 
	{
		buffEffectNum[(int)buffSkilltype] ++;
		buffList.Add (new BuffData (buffSkilltype, bufftype, value, endTime, new DestroyEventDel(this.destroy_Buff)));
        if(buffSkilltype == BuffSkillType.MoveBinding)
        {
            // The binding effect's reference is kept so reset_Data can remove it once no
            // MoveBinding buff remains.
            bindingObj = EffectManager.instance.make_BindingEffect(controller);
        }
        else
        {
				EffectManager.instance.make_BuffEffect (buffSkilltype, controller);
			}
			reset_Data (buffSkilltype);
		}
	#endregion

	#region Buff Data
	/// <summary>
	/// Each Up/Down pair maps to one stat. An unknown type logs an error and falls back to
	/// AttackDamage.
	/// </summary>
	UnitDataType get_UnitDataType(BuffSkillType buffType)
	{
		switch(buffType)
		{
		case BuffSkillType.AtkDamageUp:
		case BuffSkillType.AtkDamageDown:
		{return UnitDataType.AttackDamage;}
		
		case BuffSkillType.AtkSpeedUp:
		case BuffSkillType.AtkSpeedDown:
		{return UnitDataType.AttackSpeed;}
		
		case BuffSkillType.MoveBinding:
		case BuffSkillType.MoveSpeedDown:
		{return UnitDataType.MoveSpeed;}
		default:
			Debug.LogError("get_UnitDataType: Unkown buffType:" + buffType);
			break;
		}
		
		return UnitDataType.AttackDamage;
	}

	/// <summary>
	/// Picks the pair member whose value shrinks the stat in reset_Data. For attack speed this is
	/// AtkSpeedUp.
	/// </summary>
	BuffSkillType get_MinBuffType(BuffSkillType type)
	{
		switch (type) {
		case BuffSkillType.AtkDamageUp:
		case BuffSkillType.AtkDamageDown:
		{return BuffSkillType.AtkDamageDown;}
		
		case BuffSkillType.AtkSpeedUp:
		case BuffSkillType.AtkSpeedDown:
		{return BuffSkillType.AtkSpeedUp;}
		
		case BuffSkillType.MoveSpeedDown:
		{return BuffSkillType.MoveSpeedDown;}
		
		case BuffSkillType.MoveBinding:
		{return BuffSkillType.MoveBinding;}
		default:
			Debug.LogError("get_AddBuffType Unkown BuffSkillType:" + type);
			break;
		}
		return BuffSkillType.End;
	}

	/// <summary>
	/// Picks the pair member whose value grows the stat. For attack speed this is AtkSpeedDown.
	/// </summary>
	BuffSkillType get_AddBuffType(BuffSkillType type)
	{
		switch (type) {
		case BuffSkillType.AtkDamageUp:
		case BuffSkillType.AtkDamageDown:
		{return BuffSkillType.AtkDamageUp;}
		
		case BuffSkillType.AtkSpeedUp:
		case BuffSkillType.AtkSpeedDown:
		{return BuffSkillType.AtkSpeedDown;}
		
		case BuffSkillType.MoveSpeedDown:
		{return BuffSkillType.MoveSpeedDown;}
		
		case BuffSkillType.MoveBinding:
		{return BuffSkillType.MoveBinding;}
		default:
			Debug.LogError("get_AddBuffType Unkown BuffSkillType:" + type);
			break;
		}
		return BuffSkillType.End;
	}

	/// <summary>
	/// Example with an original value of 10: AtkDamageUp 20 gives 10*1.2=12, then AtkDamageDown 50
	/// gives 12*0.5=6. Move speed instead takes the lowest slow value, and binding forces that
	/// value to 0.
	/// </summary>
	public void reset_Data(BuffSkillType buffSkillType)
	{
		UnitDataType unitType = get_UnitDataType(buffSkillType);
		float oriData = controller.get_OriData(unitType);
		float calData = oriData;
		BuffSkillType addBuffType = get_AddBuffType(buffSkillType);
		BuffSkillType minBuffType = get_MinBuffType(buffSkillType);
		bool isBinding = false;
		foreach(BuffData buff in buffList)
		{
			if( unitType == UnitDataType.MoveSpeed &&
			    ( buff.buffSkillType == BuffSkillType.MoveSpeedDown || 
			      buff.buffSkillType == BuffSkillType.MoveBinding ) ) 
			{
				if(buff.buffSkillType == BuffSkillType.MoveBinding)
				{
					isBinding = true;
					// The binding value is overwritten with 0 on every pass, so a binding always
					// pins the speed to 0.
					buff.buffValue = 0;
				}
				if(calData > buff.buffValue)
				{
					calData = buff.buffValue;
				}
				continue;
			}
			
			if(buff.buffSkillType == addBuffType) 
			{
				calData *= (buff.buffValue + 100) * 0.01f;
				continue;
			}
			else if(buff.buffSkillType == minBuffType)
			{
				calData *= (100 - buff.buffValue) * 0.01f;
				continue;
			}
			
		}

		// The binding visual is removed only when the loop found no MoveBinding buff.
		if (!isBinding) {
			if(bindingObj != null)
			{
				Object.Destroy (bindingObj);
				bindingObj = null;
			}
		}
		controller.reset_UnitData (unitType, calData);
	}
	#endregion

	public override void Update ()
	{
		
		// Iterating backward keeps the loop valid if an entry removes itself during its own
		// Update.
		for(int i = buffList.Count -1; i >= 0; i--) 
		{
			buffList[i].Update();
		}
	}

	/// <summary>
	/// Only the binding effect is released here; the buffs stay in buffList until init runs.
	/// </summary>
	public override void destroy ()
	{
		if(bindingObj != null)
		{
			Object.Destroy (bindingObj);
			bindingObj = null;
		}
	}
}

#endregion
