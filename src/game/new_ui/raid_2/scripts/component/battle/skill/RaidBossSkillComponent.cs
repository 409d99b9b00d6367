/*
 * Marks the ground where a boss skill will land and runs the boss skill's timing. set_AllSkillArea
 * records each hero's raid index, position and object into bossSkillAreaData. draw_AllSkillArea
 * then spawns one circle marker for each non-null entry, sized from the current boss skill's
 * range. update_CastingSkillArea tints those markers as casting goes on, and remove_AllSkillArea
 * or destroy tears them down. Update advances the running skill's frame timer so that the ready
 * effect and the boss skill each fire once, and counts down the delay timers.
 */
using UnityEngine;

/// <summary>
/// Snapshot of one target, taken when it is built or when set_Data is called. Later movement of the
/// target does not update it.
/// </summary>
public class BossSkillAreaData
{
	int m_TargetRaidIndex;
	Vector3 m_TargetPos;
	GameObject m_TargetObj;
	
	public BossSkillAreaData(int _raidIndex, Vector3 _pos, GameObject _target)
	{
		m_TargetRaidIndex = _raidIndex;
		m_TargetPos = _pos;
		m_TargetObj = _target;
	}
	
	public int targetRaidIndex
	{
		get { return m_TargetRaidIndex; }
	}
	
	public Vector3 targetPos
	{
		get { return m_TargetPos; }
	}
	
	public GameObject targetObj
	{
		get { return m_TargetObj; }
	}
	
	public void set_Data(int _raidIndex, Vector3 _pos, GameObject _target)
	{
		m_TargetRaidIndex = _raidIndex;
		m_TargetPos = _pos;
		m_TargetObj = _target;
	}
}

public class RaidBossSkillComponent : SkillComponent
{
	/// <summary>
	/// Marker objects, kept index for index with bossSkillAreaData and m_BossSkillAreaSp.
	/// </summary>
	GameObject[] m_SkillAreaArr;
	
	BossSkillAreaData[] m_BossSkillAreaData;
	/// <summary>
	/// Cleared first in remove_AllSkillArea, so update_CastingSkillArea stops tinting as soon as
	/// the markers are being removed.
	/// </summary>
	tk2dSprite[] m_BossSkillAreaSp;
	
	public RaidBossSkillComponent(ComponentController _con) : base(_con)
	{
	}
	
	public BossSkillAreaData[] bossSkillAreaData
	{
		get { return m_BossSkillAreaData; }
		set { m_BossSkillAreaData = value; }
	}
	
	public GameObject[] skillAreaArr
	{
		get { return m_SkillAreaArr; }
		set { m_SkillAreaArr = value; }
	}
	
	/// <summary>
	/// Returns early when nothing has been drawn, so it can be called again before or after
	/// draw_AllSkillArea.
	/// </summary>
	public void remove_AllSkillArea()
	{
		m_BossSkillAreaSp = null;
		if (skillAreaArr == null)
		{
			return;
		}
		
		for (int i=0; i<skillAreaArr.Length; ++i)
		{
			if (skillAreaArr[i] != null)
			{
				GameObject.Destroy(skillAreaArr[i]);
				skillAreaArr[i] = null;
			}
		}
		skillAreaArr = null;
	}
	
	override public void destroy()
	{
		remove_AllSkillArea();
	}
	
	public void draw_AllSkillArea()
	{
		// Removes earlier markers first, so that redrawing does not leave old instances in the
		// scene.
		remove_AllSkillArea();
		
		if (bossSkillAreaData != null)
		{				
			skillAreaArr = new GameObject[bossSkillAreaData.Length];
			m_BossSkillAreaSp = new tk2dSprite[bossSkillAreaData.Length];

			SkillData tableData = TableDataManager.instance.skillData(BattleManager.instance.bossSkillIdxArr[BattleManager.instance.bossSkillIndex]);
			// The range is doubled for the marker's X and Y scale. For example, a shapeRange of 3
			// gives a localScale of (6, 6, 1).
			float rangeValue = tableData.skillCmd[RaidManager.instance.bossSkillLevel].shapeRange*2;

			for (int i=0; i<bossSkillAreaData.Length; ++i)
			{
				// A null entry, left when a hero was null, keeps a null slot in both arrays, so
				// later loops test each slot.
				if (bossSkillAreaData[i] == null)
				{
					continue;				
				}
				
				skillAreaArr[i] = Object.Instantiate(Resources.Load("SkillArea/SkillArea")) as GameObject;
				m_BossSkillAreaSp[i] = skillAreaArr[i].GetComponent<tk2dSprite>();
				
				m_BossSkillAreaSp[i].SetSprite("SkillAreaCircle");
				skillAreaArr[i].transform.localPosition = bossSkillAreaData[i].targetPos;
				skillAreaArr[i].transform.localRotation = DefineClass.RotateX90;
				skillAreaArr[i].transform.localScale = new Vector3(rangeValue, rangeValue, 1f);
			}
		}
	}
	
	/// <summary>
	/// A value of 0 leaves the sprite white and 1 turns it pure red. For example, 0.5 gives (1,
	/// 0.5, 0.5).
	/// </summary>
	public void update_CastingSkillArea(float value)
	{
		if (m_BossSkillAreaSp == null) return;
		
		for (int i=0; i<m_BossSkillAreaSp.Length; ++i)
		{
			if (m_BossSkillAreaSp[i] != null)
			{
				m_BossSkillAreaSp[i].color = new Color(1f, 1f-value, 1f-value);
			}
		}
	}
	

	
	public void set_AllSkillArea()
	{
		bossSkillAreaData = null;
		// Sized to the hero count. Null heroes do not advance idx, so any gaps end up as trailing
		// null slots.
		bossSkillAreaData = new BossSkillAreaData[UnitManager.instance.heroUnitList.Count];
		
		int idx = 0;
		foreach(UnitController raidCon in UnitManager.instance.heroUnitList)
		{
			if(raidCon == null)
			{
				Debug.LogError("------------------------------set_AllSkillArea raidCon == null------------------------------");
				continue;
			}
			
			bossSkillAreaData[idx++] = new BossSkillAreaData(raidCon.raidIndex, raidCon.get_Pos(), raidCon.get_Obj());
		}
	}
	
	#region SkillComponent override
	/// <summary>
	/// RunSkill advances SkillFrameTime each frame. bUseReadyEffect and bUseSkill let the ready
	/// effect and the boss skill fire once each. Wait only counts down SkillAreaCheckAITime, and
	/// SkillDelayTime runs down in every state.
	/// </summary>
	override public void Update()
	{
		switch (state)
		{
		case SkillState.RunSkill:
			SkillFrameTime += Time.deltaTime;
		
			if (!UserMain.instance.optionData.LowOption && !bUseReadyEffect && check_ReadyFrame(SkillFrameTime))
			{
				// Both known effect types spawn the same one-shot effect at readyEffectPos. Any
				// other type spawns nothing, but the flag is still set.
				switch(skillAtkData.readyEffectType)
				{
					case ReadyEffectType.BipadChildren:
						EffectManager.instance.addOneShotEffect(TextData.ReadyEffectPath(skillAtkData.readyEffectName), skillAtkData.readyEffectPos, Vector3.zero);	
						break;
					case ReadyEffectType.StaticObj:
						EffectManager.instance.addOneShotEffect(TextData.ReadyEffectPath(skillAtkData.readyEffectName), skillAtkData.readyEffectPos, Vector3.zero);
						break;
				}

				bUseReadyEffect = true;
			}
			
			if (!bUseSkill && check_SkillFrame(SkillFrameTime))
			{
				controller.use_bossSkill(skillID);
				
				bUseSkill = true;
			}
			
			break;
		case SkillState.Wait:
			if (SkillAreaCheckAITime > 0)
			{
				SkillAreaCheckAITime-=Time.deltaTime;
			}
			break;
		}
		
		if(SkillDelayTime > 0f)
		{
			SkillDelayTime -= Time.deltaTime;
			
			// Clamps overshoot, so 0.01 minus a 0.02 frame becomes 0 rather than negative.
			if (SkillDelayTime < 0f)
			{
				SkillDelayTime = 0f;
			}
		}
	}
	
	/// <summary>
	/// Assigns skillID before skillAtkData is read. It adds an SPAComponent when the attack has
	/// movement, enters RunSkill, and clears the delay and combo flag.
	/// </summary>
	public void set_BossSkill(int _skillIndex)
	{
		skillID = _skillIndex;
		
		if (skillAtkData.spaType != SPAType.None)
		{
			controller.add_ComponentInGame(new SPAComponent(skillAtkData, controller, attackAniSpeed));
		}
		
		state = SkillState.RunSkill;
		SkillDelayTime = 0f;
		bRunComboSkill = false;

		if(controller.get_TeamType()== TeamType.Hero)
		{
			BattleManager.instance.showHeroSkill(controller, controller.get_transform);
			SoundManager.instance.playUnitFxSound(controller.get_UnitTable().leaderSkillSnd, 1f);
			
			// Units whose table sets isSkillAni play skillSnd as well as leaderSkillSnd.
			if(controller.get_UnitTable().isSkillAni)
			{
				SoundManager.instance.playUnitFxSound(controller.get_UnitTable().skillSnd, 1f);
			}
		}
	
		if (!UserMain.instance.optionData.LowOption)
		{
			make_SkillTextEffect(false);
		}
	}
	#endregion
}
