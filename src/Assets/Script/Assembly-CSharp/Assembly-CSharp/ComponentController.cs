/*
 * Runs one battle unit as a hub of components stored one per ComponentType, forwarding most calls
 * to them by casting the dictionary entry. Setup has a fixed order: init creates the dictionary
 * and change list, add_Component fills it, init_GameObject binds the GameObject and its materials,
 * and init_Component initialises every component, hooks the hit callback and sets up HP and UI.
 * During play, status components are queued through add_ComponentInGame or remove_ComponentInGame,
 * and Update applies the queue only after every component has run, so these changes do not alter
 * the dictionary while it is being iterated. Incoming skill hits enter through eventDelegate,
 * which checks life, unbeatable, anti, SPA and resist before applying damage, buffs or queued
 * status components.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentController
{
    #region 지연 발동
    /// <summary>
    /// Command held for a delayed cast; set_CastingArea reads its skillType directly, so it must be
    /// assigned before that method runs.
    /// </summary>
    private SkillCommand m_CastSkillCmd;
    public SkillCommand castSkillCmd { get { return m_CastSkillCmd; } set { m_CastSkillCmd = value; } }
    #endregion

    #region 레이드 
    /// <summary>
    /// Slot of this unit in the raid room; it indexes RaidManager.RoomUser for the name label and
    /// is compared with MyUnitIndex to decide whether this client applies HP loss, deaths and
    /// damage totals for the unit.
    /// </summary>
    private int m_nRaidIndex;
    public int raidIndex { get { return m_nRaidIndex; } set { m_nRaidIndex = value; } }

    /// <summary>
    /// When true on a non-Hero unit, a critical hit taken in set_Damage shakes the camera.
    /// </summary>
    private bool m_bLeader;
    public bool bLeader { get { return m_bLeader; } set { m_bLeader = value; } }
    #endregion

    /// <summary>
    /// Becomes true only at the very end of init_Component, after the components, HP gauge and
    /// skill shadow are set up.
    /// </summary>
    private bool m_bInit; 
    public bool bInit { get { return m_bInit; } }

    public UNIT_OWNER unitOwnerType { get { return m_UnitOwner; } }

    /// <summary>
    /// Offset above the unit's pivot, set in init_Component to half the scaled nav height; it is
    /// added to the position for drop items and the money effect.
    /// </summary>
    Vector3 itemDropPos;
    #region Component System field
    /// <summary>
    /// Bound in init_GameObject; set_Damage and get_Pos check it for null before using it.
    /// </summary>
    protected GameObject obj;

    private Transform m_transform;
    /// <summary>
    /// Holds at most one component per ComponentType. Most forwarding methods index it directly and
    /// cast, so the matching component must be present and of the expected class.
    /// </summary>
    protected Dictionary<ComponentType, ComponentBase> componentDic;
    #endregion

    #region Effect Object
    private GameObject m_SkillShadow;
    public GameObject skillShadow { get { return m_SkillShadow; } set { m_SkillShadow = value; } }

    /// <summary>
    /// Created lazily by showRunParticle on the first show request; m_runDustParticle caches its
    /// child ParticleSystem so later calls only toggle emission.
    /// </summary>
    private GameObject m_RunDust;
    private GameObject m_Tombstone;
    public GameObject tombStone { get { return m_Tombstone; } set { m_Tombstone = value; } }

    private GameObject m_ReinforceEffect;
    public GameObject reinforceEffect { get { return m_ReinforceEffect; } set { m_ReinforceEffect = value; } }

    private ParticleSystem m_runDustParticle;
    #endregion

    #region MaterialColor

    /// <summary>
    /// Materials of the first SkinnedMeshRenderer found under the object, tinted together by
    /// Change_MaterialColor.
    /// </summary>
    private Material[] m_materials;
    /// <summary>
    /// Seconds left before the tint returns to white; zero or below means no revert is pending.
    /// </summary>
    private float m_nColorTimeCnt;
    #endregion

    /// <summary>
    /// Set by release_Component; once true, showDamage logs an error and returns without showing
    /// anything.
    /// </summary>
    public bool bDestroy;

    private UNIT_OWNER m_UnitOwner;
    /// <summary>
    /// Pending add and remove requests, applied in order at the end of Update and then cleared;
    /// release_Component drops any that are still pending.
    /// </summary>
    protected List<ComponentChangeClass> comChangeList;
    /// <summary>
    /// Fetched from the GameObject in init_Component; HP gauge, hit callback and raid name all go
    /// through it.
    /// </summary>
    protected UnitEventHandler m_evtHandle;

    /// <summary>
    /// While true and an SPAComponent is present, check_Unbeatable reports the unit as unbeatable.
    /// </summary>
    private bool m_bTeleportMove;
    public bool isTeleportMove { get { return m_bTeleportMove; } set { m_bTeleportMove = value; } }

    public ComponentController()
    {
    }

    /// <summary>
    /// Counter handed out and advanced by get_UniqueID; init resets it to 0.
    /// </summary>
    int m_nUniqueID;

    /// <summary>
    /// Must run before any add_Component call. Calling it again replaces the dictionary and change
    /// list without calling destroy on the components they held.
    /// </summary>
    public void init()
    {
        m_nUniqueID = 0;

        componentDic = new Dictionary<ComponentType, ComponentBase>();
        comChangeList = new List<ComponentChangeClass>();
    }

    /// <summary>
    /// Requires a SkillComponent; it is also called by reset_Unit.
    /// </summary>
    public void init_Skill()
    {
        ((SkillComponent)componentDic[ComponentType.SkillComponent]).init_Skill();
    }

    /// <summary>
    /// Places the object at pos and caches its materials for tinting. The object must have a
    /// SkinnedMeshRenderer in its children, because its materials are read without a null check.
    /// </summary>
    public void init_GameObject(GameObject _obj, Vector3 pos)
    {
        obj = _obj;
        m_transform = obj.transform;
        m_transform.position = pos;

        SkinnedMeshRenderer m_skinnedMesh = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        m_materials = m_skinnedMesh.materials;
        // Starts from an untinted white so that any earlier tint does not carry over.
        Change_MaterialColor(Color.white);
    }

    /// <summary>
    /// Needs obj from init_GameObject and the DataComponent from add_Component, because team type,
    /// unit table, attribute and HP are all read from them here.
    /// </summary>
    public void init_Component(UNIT_OWNER _ownerType)
    {
        m_UnitOwner = _ownerType;
        m_evtHandle = obj.GetComponent<UnitEventHandler>();

        // Each registered component gets its own init before any of them is queried below.
        foreach(var comPair in componentDic)
        {
            comPair.Value.init();
        }

        // Registers eventDelegate as the callback for incoming skill hits, then sets up the HP
        // gauge with the attribute, a hero flag, a boss flag and MaxHp.
        get_UnitEventHandler().setEventDel(eventDelegate);
        get_UnitEventHandler().initHp(get_UnitAtt(), (get_TeamType() == TeamType.Hero), (get_UnitTable().unitType == UnitType.Boss), (int)get_UnitData(UnitDataType.MaxHp));

        // The nickname label is shown only in the raid battle state, for player-owned Hero units,
        // using raidIndex to pick the room user.
        if (Main.instance.mainState == MainState.RaidBattle && ( int)_ownerType == (int)UNIT_OWNER.Unit && get_TeamType() == TeamType.Hero)
        {
            get_UnitEventHandler().set_RaidName(RaidManager.instance.RoomUser[raidIndex].NickName);
        }

        if (get_TeamType() == TeamType.Hero)
        {
            UIManager.instance.m_pGameUI.set_MaxHp(get_UnitTable().hp,this);
        }

        // Example: localScale.x 2 and nav height 10 give 2 * 10 * 0.5 = 10, so items drop from (0,
        // 10, 0) above the unit's position.
        float height = (get_transform.localScale.x * get_NavHeight())*0.5f;

        itemDropPos = new Vector3(0,height,0);

        if (get_TeamType() == TeamType.Hero)
        {
            // Only Hero units get a skill shadow effect.
            skillShadow = EffectManager.instance.make_SkillShadow(this);
        }

        m_bInit = true;
    }

    /// <summary>
    /// Direct insert used during setup. A duplicate type logs an error and the first component is
    /// kept.
    /// </summary>
    public void add_Component(ComponentType type, ComponentBase com)
    {
        if (componentDic.ContainsKey(type) == true)
        {
            Debug.LogError("add_Component ContainsKey: " + type);
            return;
        }
        componentDic.Add(type, com);
    }

    /// <summary>
    /// Queues the component rather than inserting it; Update applies the queue after all components
    /// have run, and an existing component of the same type is destroyed and replaced.
    /// </summary>
    public void add_ComponentInGame(ComponentBase com)
    {
        comChangeList.Add(new ComponentChangeClass(ComponentChangeType.Add, com));
    }

    /// <summary>
    /// 버프 스킬 생성
    /// </summary>
    public void add_Buff(BuffSkillType skillType,BuffType type, float value,float endTime)
    {
        ((BuffController)componentDic[ComponentType.BuffControllerComponent]).add_Buff(skillType, type, value, endTime);
    }

    /// <summary>
    /// Queues a DragonBossComponent that lasts endTime; used by the self branch of AllDmgSelfBuff.
    /// </summary>
    public void add_DragonBossBuff( float endTime)
    {
        add_ComponentInGame(new DragonBossComponent(this, endTime));
    }
    /// <summary>
    /// Queues removal only when the type is present, and records the component stored at this
    /// moment. Update removes the entry only if its uniqueID still matches, so a replacement queued
    /// earlier in the same frame and applied first is not removed.
    /// </summary>
    public void remove_ComponentInGame(ComponentType type)
    {
        if (componentDic.ContainsKey(type) == true)
            comChangeList.Add(new ComponentChangeClass(ComponentChangeType.Remove, componentDic[type]));
    }

    /// <summary>
    /// Marks the unit destroyed before tearing down, so any showDamage call made while components
    /// are destroyed returns early; each component's destroy runs, then the dictionary and pending
    /// changes are emptied.
    /// </summary>
    public void release_Component()
    {
        bDestroy = true;
        foreach( var comPair in componentDic)
        {
            comPair.Value.destroy();
        }

        componentDic.Clear();
        comChangeList.Clear();
    }

    /// <summary>
    /// Counterpart of make_Tombstone: removes the tombstone if one exists and shows the unit again.
    /// </summary>
    public void destroy_Tombstone()
    {
        if (tombStone != null)
        {
            UnityEngine.Object.Destroy(tombStone);
        }
        obj.SetActive(true);
    }

    private void make_ResistIcon()
    {
        EffectManager.instance.make_ResistEffect(this);
    }

    /// <summary>
    /// Builds the component for displacing skills: Push becomes a PushComponent using the caster's
    /// transform, run time and skill position; GrabAndBoom becomes a GrabComponent. Other skill
    /// types log an error and return null.
    /// </summary>
    private ComponentBase make_InterruptCom(UnitSkillCmdData cmd)
    {
        switch (cmd.skillType)
        {
            case SkillType.Push:
                return new PushComponent(this, cmd.con.get_transform, cmd.nRunTime,cmd.skillPos);
            case SkillType.GrabAndBoom:
                return new GrabComponent(this,cmd);
        }

        Debug.LogError("make_InterruptCom Unknown SkillType:" + cmd.skillType);
        return null;
    }
	/// <summary>
	/// Queues a push that uses targeTrans both as the source transform and for the position, with a
	/// run time of 1; cmd is not read.
	/// </summary>
	public void AddMainUnitPush(UnitSkillCmdData cmd,Transform targeTrans)
	{
		add_ComponentInGame(new PushComponent(this, targeTrans, 1f, targeTrans.position));
	}
    /// <summary>
    /// Maps a control skill to its component: Stun, Fear, and Angry or AgAndUn (both to
    /// AngryComponent), each given timeValue. Other types log an error and return null.
    /// </summary>
    protected ComponentBase make_MadgeCom(UnitSkillCmdData cmd, float timeValue)
    {
        switch (cmd.skillType)
        {
            case SkillType.Stun:
                return new StunComponent(this, cmd,timeValue);
            case SkillType.Fear:
                return new FearComponent(this, cmd,timeValue);
            case SkillType.Angry:
            case SkillType.AgAndUn:
                return new AngryComponent(this, cmd,timeValue);
        }

        Debug.LogError("make_MadgeCom Unknown SkillType:" + cmd.skillType);
        return null;
    }

    /// <summary>
    /// Only units owned as UNIT_OWNER.Unit get a tombstone effect, but every unit's object is
    /// hidden; destroy_Tombstone reverses this.
    /// </summary>
    public void make_Tombstone()
    {
        if (unitOwnerType == UNIT_OWNER.Unit)
        {
            tombStone = EffectManager.instance.make_Tombstone(this);
        }
        obj.SetActive(false);
    }

    /// <summary>
    /// Creates a HeroAIComponent for the three known hero AI types; any other value logs an error
    /// and returns null.
    /// </summary>
    protected ComponentBase make_HeroAIComponent(HeroAIType type)
    {
        switch(type)
        {
            case HeroAIType.Attacker:
                return new HeroAIComponent(this, HeroAIType.Attacker);
            case HeroAIType.Guardian:
                return new HeroAIComponent(this, HeroAIType.Guardian);
            case HeroAIType.Healer:
                return new HeroAIComponent(this, HeroAIType.Healer);
        }

        Debug.LogError("Unknown Hero AI Type:" + type);
        return null;
    }

    /// <summary>
    /// Creates the monster AI component matching the type; an unlisted type logs an error and
    /// returns null.
    /// </summary>
    protected ComponentBase make_MonAIComponent(MonAIType type)
    {
        switch(type)
        {
            case MonAIType.HeroKiller:

                return new MonsterAIHeroKillerComponent(this);
            case MonAIType.StraightDown:

                return new MonsterAIStraightDownComponent(this);
            case MonAIType.RandomTarget:

                return new MonsterAIRandomTargetComponent(this);
            case MonAIType.Zigzag:
                return new MonsterAIZigzagComponent(this);
            case MonAIType.SideMove:
                return new MonsterAISideMoveComponent(this);
            case MonAIType.EmptyTarget:
                return new MonsterAIEmptyTargetComponent(this);
            case MonAIType.Runaway:
                return new MonsterAIRunawayComponent(this);
			case MonAIType.HitAndRun:
				return new MonsterAIHitAndRunComponent(this);
        }

        Debug.LogError("Unknown Mon AI Type:" + type);
        return null;
    }

    /// <summary>
    /// Hit callback registered in init_Component. A unit whose Hp is already 0 or below ignores
    /// every hit, including heals and buffs.
    /// </summary>
    private void eventDelegate(bool bHeroSkill, UnitSkillCmdData cmd)
    {
        if (get_UnitData(UnitDataType.Hp) <= 0)
        {
            return;
        }

        // All four flags are taken once before the switch. bResist is true when cmd.regiValue is
        // at most the unit's Resist stat: regiValue 30 against Resist 40 is resisted, 50 is not.
        bool bIsUnbeatable = check_Unbeatable();
        bool bIsAnti = check_Component(ComponentType.AntiComponent);
        bool bIsSpa = check_Component(ComponentType.SPAComponent);
        bool bResist = check_Resist(cmd.regiValue);
        switch (cmd.skillType)
        {
            case SkillType.Damage:
            case SkillType.Damage2:
            case SkillType.Damage3:
            case SkillType.Destroy:
                set_Damage(new DamageData(cmd));
                break;
            case SkillType.Heal_Atk:
                set_Heal(cmd.damage);
                break;
            // For Slow and Binding an unbeatable unit takes nothing. Damage lands before the anti
            // and resist checks, so those block only the debuff.
            case SkillType.Slow:
            case SkillType.Binding:
                if (bIsUnbeatable)
                    return;
                if (cmd.damage > 0)
                    set_Damage(new DamageData(cmd));
                if (bIsAnti)
                    return;
                if (bResist == true)
                {
                    make_ResistIcon();
                    return;
                }
                // Binding also halts current movement before its debuff is added; both map to
                // debuffs through get_BuffSkillType.
                if (cmd.skillType == SkillType.Binding)
                {
                    set_MoveStop();
                }
                add_Buff(get_BuffSkillType(cmd.skillType), BuffType.Debuff, cmd.value, cmd.nRunTime);
                break;
            // Push follows the same order as Slow, but an SPAComponent also blocks the interrupt
            // after damage is applied.
            case SkillType.Push:
                if (bIsUnbeatable)
                    return;
                if (cmd.damage > 0)
                    set_Damage(new DamageData(cmd));
                if (bIsAnti)
                    return;
                if (bIsSpa)
                    return;
                if (bResist == true)
                {
                    make_ResistIcon();
                    return;
                }
                set_Interrupt(cmd);
                break;
            // A successful GrabAndBoom queues two components in the same frame: the grab interrupt
            // and a TimeBoomComponent.
            case SkillType.GrabAndBoom:
                if (bIsUnbeatable)
                    return;
                if (cmd.damage > 0)
                    set_Damage(new DamageData(cmd));
                if (bIsAnti)
                    return;
                if (bResist == true)
                {
                    make_ResistIcon();
                    return;
                }
                set_Interrupt(cmd);
                add_ComponentInGame(new TimeBoomComponent(this, cmd));
                break;
            // Silence is queued as its own component; check_AvailableSkill and check_SkillCondi
            // refuse skills while it is present.
            case SkillType.Silence:
                if (bIsUnbeatable)
                    return;
                if (cmd.damage > 0)
                    set_Damage(new DamageData(cmd));
                if (bIsAnti)
                    return;
                if (bResist == true)
                {
                    make_ResistIcon();
                    return;
                }
                add_ComponentInGame(new SilenceComponent(this, cmd));
                break;
            // AntiMagic is applied with no unbeatable, anti or resist check.
            case SkillType.AntiMagic:
                add_ComponentInGame(new AntiMagicComponent(this, cmd));
                break;
            // Here damage is applied before the unbeatable check, but set_Damage itself shows 0
            // and returns for an unbeatable unit, so HP is still protected; anti and resist then
            // block only the control effect.
            case SkillType.Fear:
            case SkillType.Stun:
            case SkillType.Angry:
                if (cmd.damage > 0)
                    set_Damage(new DamageData(cmd));
                if (bIsUnbeatable)
                    return;
                if (bIsAnti)
                    return;
                if (bResist == true)
                {
                    make_ResistIcon();
                    return;
                }
                set_Madge(cmd);
                break;
            case SkillType.Buff_Move:
            case SkillType.Buff_Atk:
            case SkillType.Buff_Atk_Spd:
                add_Buff(get_BuffSkillType(cmd.skillType), BuffType.Buff, cmd.value, cmd.nRunTime);
                break;
            // The invulnerability applies only when the caster is this unit; hits on other units
            // do nothing.
            case SkillType.Unbeatable:
                if (cmd.con == this)
                {
                    Debug.Log("Self Unbeatable");
                    set_Unbeatable(cmd.nRunTime);
                }
                break;
            // Damage-over-time follows the same order as Fear and Stun; set_DotDamage stacks into
            // an existing DotComponent or queues a new one.
            case SkillType.Dot:
                if (cmd.damage > 0)
                    set_Damage(new DamageData(cmd));
                if (bIsUnbeatable)
                    return;
                if (bIsAnti)
                    return;
                if (bResist == true)
                {
                    make_ResistIcon();
                    return;
                }
                set_DotDamage(cmd);
                break;
            // Applies percentage-of-MaxHp damage over time with no unbeatable, anti or resist
            // check.
            case SkillType.BossTimeOver:
                set_DotPerDamage(cmd);
                break;
            // The caster itself becomes unbeatable; any other unit it hits is checked like Angry
            // and then gets the Angry control effect.
            case SkillType.AgAndUn:
                if (cmd.con == this)
                {
                    Debug.Log("Self Unbeatable");
                    set_Unbeatable(cmd.nRunTime);
                }
                else
                {
                    if (bIsUnbeatable)
                        return;
                    if (bIsAnti)
                        return;
                    if (bResist == true)
                    {
                        make_ResistIcon();
                        return;
                    }
                    set_Madge(cmd);
                }
                break;
            // On the caster this adds an attack buff and queues the DragonBoss component for the
            // same run time; on any other unit it deals plain damage.
            case SkillType.AllDmgSelfBuff:
                if (cmd.con == this)
                {
                    Debug.Log("Self Buff Atk UP");
                    add_Buff(get_BuffSkillType(cmd.skillType), BuffType.Buff, cmd.value, cmd.nRunTime);
                    add_DragonBossBuff(cmd.nRunTime);
                }
                else
                {
                    Debug.Log("AllDmgSelfBuff Set DMG!");
                    set_Damage(new DamageData(cmd));
                }
                break;
            // Only the caster spawns copies; a CopyNum of 0 falls back to 3 copies.
            case SkillType.Copy:
                if (cmd.con == this)
                {
                    Debug.Log("Copy Unit");
                    int copyNum = cmd.CopyNum;
                    if (copyNum == 0)
                    {
                        copyNum = 3;
                    }
                    set_CopyUnit(copyNum, cmd.nRunTime);
                }
                break;
            // HP is read before and after the hit to measure damage actually taken. Example: Hp
            // 1000 falls to 700, so healNum is 300; with DamagePerHeal 50 the first monster heals
            // 150 and myDamage 100 becomes 0, since it is clamped at zero. Integer division
            // truncates, so 300 * 33 / 100 gives 99.
            case SkillType.BossMeteor:
                int getHp = (int)get_UnitData(UnitDataType.Hp);
                set_Damage(new DamageData(cmd));
                int afterHp = (int)get_UnitData(UnitDataType.Hp);

                int healNum = getHp - afterHp;


                // Only the raid unit owned by this client converts its loss into a boss heal, and
                // the first entry of monUnitList must be present.
                if (healNum > 0 && raidIndex == RaidManager.instance.MyUnitIndex)
                {
                    healNum = healNum * cmd.DamagePerHeal / 100;

                    BattleManager.instance.myDamage = BattleManager.instance.myDamage - healNum < 0 ? 0 : BattleManager.instance.myDamage - healNum;

                    if (UnitManager.instance.monUnitList != null && UnitManager.instance.monUnitList[0] != null)
                    {
                        UnitManager.instance.monUnitList[0].set_Heal(healNum);
                    }
                }
                break;
            // Unhandled skill types are only logged in yellow with the team type.
            default:
                Debug.Log(TextData.Yellow("[UnDefine skillType] : " + cmd.skillType + "   [TeamType]:" + get_TeamType()));
                break;
        }
    }

    #region Run Component Logic
    /// <summary>
    /// Runs every component, then applies the queued changes, so components queued during this pass
    /// start running on the next Update.
    /// </summary>
    public void Update()
    {
        foreach( var comPair in componentDic)
        {
            comPair.Value.Update();
        }

        foreach(var change in comChangeList)
        {
            if (change.changeType == ComponentChangeType.Add)
            {
                // An Add for a type already present destroys the old component before the new one
                // takes its key.
                if (componentDic.ContainsKey(change.componentType))
                {
                    componentDic[change.componentType].destroy();
                    componentDic.Remove(change.componentType);
                    componentDic.Add(change.componentType, change.comBase);
                }
                else
                {
                    componentDic.Add(change.componentType, change.comBase);
                }
            }
            else if (change.changeType == ComponentChangeType.Remove)
            {
                // A Remove acts only when the stored component still has the uniqueID recorded
                // when the removal was queued.
                if (componentDic.ContainsKey(change.componentType))
                {
                    if (change.uniqueID == componentDic[change.componentType].uniqueID)
                    {
                        componentDic[change.componentType].destroy();
                        componentDic.Remove(change.componentType);
                    }
                }
                else
                {
                    Debug.Log("already removeComponent:" + change.componentType + "    uniqueID:" + change.comBase.uniqueID);
                }
            }
            else
            {
                Debug.LogError("Unknown ChangeType:" + change.changeType);
            }
        }
        // Applied changes are cleared so none is replayed on the next frame.
        comChangeList.Clear();

        #region MaterialColor
        UpdateMaterialColor();
        #endregion
    }

    /// <summary>
    /// Updates only the animation component, and does nothing when the unit has none.
    /// </summary>
    public void Update_Ani()
    {
        if (componentDic.ContainsKey(ComponentType.AniComponent) == true)
            componentDic[ComponentType.AniComponent].Update();
    }

    public void update_SkillArea()
    {
        ((SkillComponent)componentDic[ComponentType.SkillComponent]).update_SkillArea();
    }
    #endregion

    /// <summary>
    /// Counts the tint timer down by frame time and restores white once it reaches zero; at 60 fps
    /// a 0.5 second tint lasts about 30 frames.
    /// </summary>
    private void UpdateMaterialColor()
    {
        if (m_nColorTimeCnt > 0f)
        {
            m_nColorTimeCnt -= Time.deltaTime;
            if (m_nColorTimeCnt <= 0f)
            {
                Change_MaterialColor(Color.white);
            }
        }
    }

    /// <summary>
    /// Pushes the current Hp to the unit's HP gauge, and also to the game UI for Hero units.
    /// </summary>
    public void Update_HpGage()
    {
        int maxHp = (int)get_UnitData(UnitDataType.Hp);
        get_UnitEventHandler().upDateHp(maxHp);

        if (get_TeamType() == TeamType.Hero)
        {
            UIManager.instance.m_pGameUI.set_Hp(maxHp,this);
        }
    }

    /// <summary>
    /// Overloads forward to the AnimationComponent with a plain state, a playback speed, or a
    /// follow-up state.
    /// </summary>
    public void play_Ani(AniState state)
    {
        ((AnimationComponent)componentDic[ComponentType.AniComponent]).set_Animation(state);
    }

    public void play_Ani(AniState state, float aniSpeed)
    {
        ((AnimationComponent)componentDic[ComponentType.AniComponent]).set_Animation(state, aniSpeed);
    }

    public void play_Ani(AniState state, AniState nextAni)
    {
        ((AnimationComponent)componentDic[ComponentType.AniComponent]).set_Animation(state, nextAni);
    }

    /// <summary>
    /// Builds a skill command at the unit's SkillLevel and hands it to SkillManager. Heroes whose
    /// table says the skill animation carries no sound play the skill sound here at full volume.
    /// </summary>
    public void use_unitSkill(int skillID, bool bTripleSkill)
    {
        if (get_TeamType() == TeamType.Hero)
        {
            if (get_UnitTable().isSkillAni == false)
            {
                SoundManager.instance.playUnitFxSound(get_UnitTable().skillSnd, 1f);
            }
        }

        if (skillID > 0)
        {
            UnitSkillCmdData cmd = new UnitSkillCmdData( this,skillID, (int)get_UnitData(UnitDataType.SkillLevel), bTripleSkill);

            UnitTableData unitTableData = get_UnitTable();

            //------------------------------UnitSkillCmdData---------------------------------
            cmd.m_att = unitTableData.unitAtt;
            cmd.m_bHeroSkill = (get_TeamType() == TeamType.Hero);
            // The spawn point depends on the skill's data: a spawn transform (zero when missing),
            // the target's position, or a flag to spawn on the unit's own transform children.
            switch (get_SkillAttackData().atk_spawnPosType)
            {
                case PosType.MyPos:
                    cmd.m_pos = get_TransPos(get_SkillAttackData().atk_spwanPos);
                    break;
                case PosType.TargetPos:
                    // Without a target the skill lands 20 units ahead: a unit at (0,0,0) facing +z
                    // aims at (0,0,20).
                    Vector3 targetPos = get_Pos() + get_transform.forward * 20.0f;
                    if (get_TargetUnit() != null)
                    {
                        targetPos = get_TargetUnit().get_Pos();
                    }
                    cmd.m_pos = targetPos;
                    break;
                case PosType.BipadChildren:
                    cmd.m_bUnitSkillTr = true;
                    break;
            }
            cmd.m_rot = m_transform.rotation;

            if (get_TargetUnit() != null)
            {
                cmd.m_target = get_TargetUnit().get_Obj();
            }
            else
            {
                // With no target unit, the object returned by BattleManager.getProtectedObj
                // becomes the skill target.
                cmd.m_target = BattleManager.instance.getProtectedObj();
            }

            SkillManager.instance.runUnitSkill(cmd);


        }
        else
        {
            // A skill ID of 0 or below fires nothing and only logs the table ID.
            Debug.LogError("unit Skill Id is Zero: [UnitTableID]:" + get_UnitData(UnitDataType.TableID));
        }
    }

    /// <summary>
    /// Normal attack. Heroes whose table says the attack animation has no sound play it here at 0.6
    /// volume. A positive skillID fires a level 1 skill command carrying the rolled normal damage;
    /// otherwise damage is dealt directly through setNormalAttack.
    /// </summary>
    public void use_Skill(int skillID)
    {
        if (get_TeamType() == TeamType.Hero)
        {
            if (get_UnitTable().isAtkAni == false)
            {
                SoundManager.instance.playUnitFxSound(get_UnitTable().normalAtkSnd, 0.6f);
            }
        }

        if (skillID > 0)
        {
            UnitSkillCmdData cmd = new UnitSkillCmdData(skillID,1,false);

            //------------------------------UnitSkillCmdData---------------------------------
            cmd.m_att = get_UnitTable().unitAtt;
            cmd.m_bHeroSkill = (get_TeamType() == TeamType.Hero);
            cmd.normalDamage = get_NormalAttackDamage();
            cmd.con = this;

            // Unlike use_unitSkill there is no spawn-on-children case, so other spawn types leave
            // the command's position unset.
            switch (get_NormalAttackData().atk_spawnPosType)
            {
                case PosType.MyPos:
                    cmd.m_pos = get_TransPos(get_NormalAttackData().atk_spwanPos);
                    break;
                case PosType.TargetPos:
                    Vector3 targetPos = get_Pos() + get_transform.forward * 20.0f;
                    if (get_TargetUnit() != null)
                    {
                        targetPos = get_TargetUnit().get_Pos();
                    }
                    cmd.m_pos = targetPos;
                    break;

            }
            cmd.m_rot = m_transform.rotation;

            if (get_TargetUnit() != null)
            {
                cmd.m_target = get_TargetUnit().get_Obj();
            }
            else
            {
                cmd.m_target = BattleManager.instance.getProtectedObj();
            }

            // Flags the command as a normal attack for SkillManager.
            cmd.m_bNormalAttack = true;

            SkillManager.instance.runUnitSkill(cmd);
        }
        else
        {
            setNormalAttack(get_NormalAttackDamage());
        }
    }

    /// <summary>
    /// Requires a SkillComponent.
    /// </summary>
    public void use_LeaderComboSkill()
    {
        ((SkillComponent)componentDic[ComponentType.SkillComponent]).useLeaderComboSkill();
    }

    /// <summary>
    /// Returns false without side effects when the battle already has a result or the skill is
    /// unavailable. Otherwise combo use is reported first, then the UI, the AI and finally the
    /// SkillComponent are told the skill started.
    /// </summary>
    public bool run_UnitSkill(bool bComboSkill)
    {
        if (BattleManager.instance.battleResult != BattleResult.None)
            return false;

        if (check_AvailableSkill() == false)
            return false;

        if (bComboSkill == true)
        {
            BattleManager.instance.useLeaderComboSkill();
        }

        UIManager.instance.m_pGameUI.use_UnitSkill(this);
        ((AIComponent)componentDic[ComponentType.AIComponent]).runSkill();
        ((SkillComponent)componentDic[ComponentType.SkillComponent]).set_Skill(bComboSkill);
        return true;
    }
    /// <summary>
    /// The raid variant skips check_AvailableSkill and the AI, resetting the skill state before
    /// setting it non-combo.
    /// </summary>
    public bool run_RaidUnitSkill()
    {
        if (BattleManager.instance.battleResult != BattleResult.None)
            return false;

        UIManager.instance.m_pGameUI.use_UnitSkill(this);
        ((SkillComponent)componentDic[ComponentType.SkillComponent]).reset_Skill();
        ((SkillComponent)componentDic[ComponentType.SkillComponent]).set_Skill(false);
        return true;
    }


    /// <summary>
    /// Decides between a skill and a normal attack. Heroes follow BattleManager's auto flag, forced
    /// off while the tutorial is playing on SelectStage 65; other units use DefineClass.bMonAuto.
    /// </summary>
    public void run_UnitAttack()
    {
        bool bAuto = false;
        if (get_TeamType() == TeamType.Hero)
        {
            bAuto = BattleManager.instance.bAuto;

            if (TutoManager.instance.TutoPlayCheck() == true)
            {
                if (GameData.SelectStage == 65)
                {
                    bAuto = false;
                }
            }
        }
        else
        {
            bAuto = DefineClass.bMonAuto;
        }

        // In auto mode the CheckAttackPer roll may fire the skill; if run_UnitSkill refuses, the
        // unit falls back to a normal attack so it does not stall.
        if (bAuto && check_SkillCondi(SkillCondiType.CheckAttackPer))
        {
            if (run_UnitSkill(false) == false)
            {
                Debug.Log("-------------------------------check_SkillCondi(SkillCondiType.CheckAttackPer) true but run_UnitSkill() is false-----------------------------");
                ((AttackComponent)componentDic[ComponentType.AttackComponent]).set_Attack();
                ((AIComponent)componentDic[ComponentType.AIComponent]).set_AIState(AIState.ATTACK);
            }
        }
        else
        {
            ((AttackComponent)componentDic[ComponentType.AttackComponent]).set_Attack();
            ((AIComponent)componentDic[ComponentType.AIComponent]).set_AIState(AIState.ATTACK);
        }
    }

    /// <summary>
    /// Does nothing when the low option is on. The dust effect is created only on the first show
    /// request; later calls toggle emission on the cached particle system.
    /// </summary>
    public void showRunParticle(bool bShow)
    {
        if (UserMain.instance.optionData.LowOption == false)
        {
            if (m_RunDust != null)
            {
                m_runDustParticle.enableEmission = bShow;
            }
            else
            {
                if (bShow)
                {
                    m_RunDust = EffectManager.instance.make_RunDust(this);
                    if (m_RunDust)
                        m_runDustParticle = m_RunDust.GetComponentInChildren<ParticleSystem>();
                }
            }
        }
    }

    GameObject m_pMoveLineRender;
    /// <summary>
    /// Creates the move line once on show and destroys it on hide; the color is used only when it
    /// is created.
    /// </summary>
    public void showLineRenderer(bool bShow , Color _color)
    {
        if (bShow)
        {
            if (m_pMoveLineRender == null)
            {
                m_pMoveLineRender = EffectManager.instance.make_MoveLine(this,_color);
            }
        }
        else if (m_pMoveLineRender != null)
        {
            GameObject.Destroy(m_pMoveLineRender);
            m_pMoveLineRender = null;
        }

    }

    /// <summary>
    /// Forwards to the DamageComponent; a unit already released shows nothing.
    /// </summary>
    public void showDamage(bool bHero, int damage, Att attakerAtt, DamageEffType type, bool bSangSung)
    {
        if (bDestroy == true)
        {
            Debug.LogError("bDestroy == true");
            return;
        }

        ((DamageComponent)componentDic[ComponentType.DamageComponent]).showDamage(bHero, damage, attakerAtt, type, bSangSung);
    }

    /// <summary>
    /// Requires a SkillComponent.
    /// </summary>
    public void draw_SkillArea(bool bDraw)
    {
        ((SkillComponent)componentDic[ComponentType.SkillComponent]).draw_SkillArea(bDraw);
    }

    /// <summary>
    /// Queues removal of the SPA, control, interrupt and unbeatable components, which takes effect
    /// at the end of the next Update, while the buff controller, attack and skill are reset
    /// immediately.
    /// </summary>
    public void reset_Unit()
    {
        remove_ComponentInGame(ComponentType.SPAComponent);
        remove_ComponentInGame(ComponentType.MadgeComponent);
        remove_ComponentInGame(ComponentType.InterruptComponent);
        remove_ComponentInGame(ComponentType.Unbeatable);
        componentDic[ComponentType.BuffControllerComponent].init();

        reset_Attack();
        init_Skill();
    }

    public void resetTargetUnit()
    {
        ((AIComponent)componentDic[ComponentType.AIComponent]).set_TargetUnit(null);
    }

    public void reset_UnitData(UnitDataType dataType, float buffData)
    {
        ((DataComponent)componentDic[ComponentType.DataComponent]).reset_UnitData(dataType, buffData);
    }

    public void Reset_Skill()
    {
        ((SkillComponent)componentDic[ComponentType.SkillComponent]).reset_Skill();
    }

    /// <summary>
    /// Both attack resets are skipped for units without an AttackComponent.
    /// </summary>
    public void reset_AttackDelay()
    {
        if (componentDic.ContainsKey(ComponentType.AttackComponent) == true)
        {
            ((AttackComponent)componentDic[ComponentType.AttackComponent]).reset_AttackDelay();
        }
    }

    public void reset_Attack()
    {
        if (componentDic.ContainsKey(ComponentType.AttackComponent) == true)
        {
            ((AttackComponent)componentDic[ComponentType.AttackComponent]).reset_Attack();
        }
    }

    /// <summary>
    /// Queues invulnerability for the given time; check_Unbeatable sees it once Update has applied
    /// the queue.
    /// </summary>
    public void set_Unbeatable(float time)
    {
        add_ComponentInGame(new UnbeatableComponent(this, time));
    }

    /// <summary>
    /// Spawns nCopyNum copies with IDs -1, -2, ... -n, each offset by a random x in -10..10 and z
    /// in 10..20; three copies give IDs -1, -2 and -3.
    /// </summary>
    void set_CopyUnit(int nCopyNum, float time)
    {
        Debug.LogWarning("Copy Copy");
        for (int i = 0; i < nCopyNum; i++)
        {
            UnitData copyUnitData = new UnitData(-(i+1), get_UnitData());
            UnitManager.instance.make_CopyUnit(get_TeamType(), copyUnitData, get_transform.position + new Vector3(Random.Range(-10f, 10f), 0f, Random.Range(10f, 20f)), time);
        }
    }

    /// <summary>
    /// Plays the heal effect on the unit, adds HP through the DataComponent and refreshes the
    /// gauges.
    /// </summary>
    public void set_Heal(int addHpNum)
    {
        EffectManager.instance.addOneShotEffect(TextData.StateEffectPath("2Heal"), get_transform, Vector3.zero);
        ((DataComponent)componentDic[ComponentType.DataComponent]).set_AddHp(addHpNum);
        Update_HpGage();
    }

    /// <summary>
    /// A new interrupt component is queued whether or not one exists; Update then destroys any
    /// existing one and puts the new one in its place.
    /// </summary>
    void set_Interrupt(UnitSkillCmdData cmd)
    {
        if (componentDic.ContainsKey(ComponentType.InterruptComponent) == true)
        {
            add_ComponentInGame(make_InterruptCom(cmd));
        }
        else
        {
            add_ComponentInGame (make_InterruptCom (cmd));
        }
    }

    /// <summary>
    /// Damage per tick is DamagePerMaxHp percent of MaxHp, truncated: 5 with MaxHp 20000 gives
    /// 1000. Tick and end times come in milliseconds and are converted to seconds, so 1000 becomes
    /// 1.0.
    /// </summary>
    void set_DotPerDamage(UnitSkillCmdData cmd)
    {
        int dotDamage = (int)(cmd.DamagePerMaxHp * get_UnitData(UnitDataType.MaxHp) / 100.0f);

        // An existing DotComponent takes the new damage through add_Dot rather than being
        // replaced.
        if (componentDic.ContainsKey(ComponentType.DotComponent) == true)
        {
            ((DotComponent)componentDic[ComponentType.DotComponent]).add_Dot(dotDamage, cmd.m_att, cmd.DotCheckTime*0.001f, cmd.DotEndTime*0.001f,cmd.con);
        }
        else
        {
            add_ComponentInGame(new DotComponent(this, dotDamage, cmd.m_att, cmd.DotCheckTime * 0.001f, cmd.DotEndTime * 0.001f,cmd.con));
        }
    }

    /// <summary>
    /// Same as set_DotPerDamage but with cmd.damage as the flat damage per tick.
    /// </summary>
    void set_DotDamage(UnitSkillCmdData cmd)
    {
        if (componentDic.ContainsKey(ComponentType.DotComponent) == true)
        {
            ((DotComponent)componentDic[ComponentType.DotComponent]).add_Dot(cmd.damage, cmd.m_att, cmd.DotCheckTime * 0.001f, cmd.DotEndTime * 0.001f,cmd.con);
        }
        else
        {
            add_ComponentInGame(new DotComponent(this, cmd.damage, cmd.m_att, cmd.DotCheckTime * 0.001f, cmd.DotEndTime * 0.001f,cmd.con));
        }
    }

    /// <summary>
    /// Maps the skill to a control type. A control of the same type only has its endTime raised to
    /// cmd.nRunTime when that is longer; a different type queues a replacement built with a time
    /// value of 1.0. Unknown skill types log an error and apply nothing.
    /// </summary>
    protected virtual void set_Madge(UnitSkillCmdData cmd)
    {
        MadgeType madgeType = MadgeType.None;
        switch (cmd.skillType)
        {
            case SkillType.Angry:
            case SkillType.AgAndUn:
                madgeType = MadgeType.Angry;
                break;
            case SkillType.Fear:
                madgeType = MadgeType.Fear;
                break;
            case SkillType.Stun:
                madgeType = MadgeType.Stun;
                break;
            default:
                Debug.LogError("Unknown SkillType:" + cmd.skillType);
                return;
        }

        if (componentDic.ContainsKey(ComponentType.MadgeComponent) == true)
        {
            if (((MadgeComponent)componentDic[ComponentType.MadgeComponent]).madgeType == madgeType)
            {
                if (((MadgeComponent)componentDic[ComponentType.MadgeComponent]).endTime < cmd.nRunTime)
                {
                    (((MadgeComponent)componentDic[ComponentType.MadgeComponent]).endTime) = cmd.nRunTime;
                }
            }
            else
            {
                add_ComponentInGame(make_MadgeCom(cmd, 1.0f));
            }
        }
        else
        {
            add_ComponentInGame(make_MadgeCom(cmd, 1.0f));
        }
    }

    /// <summary>
    /// A Monster with no target hits the castle instead, with the hit effect at the unit's x,
    /// height 8 and the castle's attack z. Otherwise the target takes the damage with a fresh
    /// critical roll and this unit as attacker.
    /// </summary>
    public void setNormalAttack(int damage)
    {
        if (get_TeamType() == TeamType.Monster && get_TargetUnit() == null)
        {
            BattleManager.instance.set_DamageCastle(damage);
            EffectManager.instance.playMonsterHitEffect(null, new Vector3(get_Pos().x, 8, CastleManager.instance.ATTACK_POSITION_Z()), Quaternion.identity, true, 0, Att.Max, DamageEffType.Normal, false);
        }
        else if(get_TargetUnit() != null)
        {
            get_TargetUnit().set_Damage(new DamageData(damage,get_UnitAtt(),check_Cri(),this));
        }
    }

    /// <summary>
    /// Speeds up the attack animation to fit the delay and never slows it below 1. Example: a 1.2 s
    /// clip with a 0.6 s delay plays at 2.0; a 1.5 s delay keeps 1.0. The same speed goes to the
    /// attack component and, when present, the SPA component.
    /// </summary>
    public void set_AttackDelay(float attackDelay)
    {
        AniState aniState = AniState.ATTACK;
        float aniLength = ((AnimationComponent)componentDic[ComponentType.AniComponent]).get_AniPlayTime(aniState);
        float speed = 0.0f;
        if (attackDelay >= aniLength)
        {
            speed = 1.0f;
        }
        else
        {
            speed = aniLength / attackDelay;
        }

        ((AnimationComponent)componentDic[ComponentType.AniComponent]).set_AniSpeed(aniState, speed);
        ((AttackComponent)componentDic[ComponentType.AttackComponent]).set_AttackSpeed(speed, attackDelay);
        if (componentDic.ContainsKey(ComponentType.SPAComponent) == true)
        {
            ((SPAComponent)componentDic[ComponentType.SPAComponent]).set_SPASpeed(speed);
        }
    }

    public void set_AIState(AIState aiState)
    {
        ((AIComponent)componentDic[ComponentType.AIComponent]).set_AIState(aiState);
    }

    public void set_AIState(AIState aiState, Vector3 pos)
    {
        ((AIComponent)componentDic[ComponentType.AIComponent]).set_AIState(aiState, pos);
    }

    /// <summary>
    /// A target that is no longer alive is ignored.
    /// </summary>
    public void set_ControlAtk(ComponentController target)
    {
        if (target.check_UnitLive() == false)
            return;

        ((AIComponent)componentDic[ComponentType.AIComponent]).set_ControlAtk(target);
    }

    /// <summary>
    /// Sets the AI target and its angry flag together.
    /// </summary>
    public void set_AngryTarget(ComponentController con , bool bAngry)
    {
        ((AIComponent)componentDic[ComponentType.AIComponent]).set_TargetUnit(con);
        ((AIComponent)componentDic[ComponentType.AIComponent]).set_bAngry( bAngry );
    }

    /// <summary>
    /// Called from set_Damage so the AI knows which unit hit last.
    /// </summary>
    void set_LastAttacker(ComponentController con)
    {
        ((AIComponent)componentDic[ComponentType.AIComponent]).set_LastAttackUnit(con);
    }

    /// <summary>
    /// Uses the handler fetched in init_Component.
    /// </summary>
    public void set_HideHpGage(bool bHide)
    {
        m_evtHandle.hpHide(bHide);
    }

    /// <summary>
    /// Non-poison overload used by most callers.
    /// </summary>
    public void set_Damage(DamageData damage)
    {
        set_Damage(damage, false);
    }
    /// <summary>
    /// Damage pipeline: critical x1.75, then SangSung x1.5, then x2 during BOSS_CASTING, then minus
    /// Defence, each step truncated to int. Example: 100 crit gives 175, SangSung 262, boss casting
    /// 524, Defence 24 leaves 500.
    /// </summary>
    public void set_Damage(DamageData damage,bool isPoisonDamage)
    {
        if (obj == null)
        {
            Debug.LogError("set_Damage obj == null ");
            return;
        }

        // Zero damage is ignored entirely: no attacker record, no number, no hit state.
        if (damage.damage == 0)
            return;

        if (check_UnitLive() == true)
        {
            if (damage.con == null)
            {
                Debug.LogWarning("damage.con is Null");
            }
            else
            {
                set_LastAttacker(damage.con);
            }

            // An unbeatable unit still records the attacker but shows a 0 and loses no HP.
            if (check_Unbeatable() == true)
            {
                showDamage(false, 0, Att.Max, DamageEffType.Normal, false);
                return;
            }

            int setDamage = damage.damage;
            DamageEffType damageType = DamageEffType.Normal;

            if(damage.bCri == true)
            {
                setDamage = (int)(setDamage * 1.75f);
                damageType = DamageEffType.Cri;
                // A critical hit turns on knockback away from the attacker's position unless the
                // damage already carries knockback.
                if (damage.isKnockBack == false && damage.con != null)
                {
                    damage.dmgPos = damage.con.get_Pos();

                    damage.isKnockBack = true;
                }
            }

            bool bSangsung = check_SangSung(damage.damageAtt);
            if (bSangsung == true)
            {
                setDamage = (int)(setDamage * 1.5f);
            }

            if (get_AniState() == AniState.BOSS_CASTING)
            {
                setDamage = setDamage * 2;
            }

            // A negative result after Defence becomes 1, so a weak hit still chips HP; a result of
            // exactly 0 stays 0.
            setDamage = (int)(setDamage - get_UnitData(UnitDataType.Defence));
            if (setDamage < 0)
            {
                setDamage = 1;
            }

            if (isPoisonDamage)
            {
                damageType = DamageEffType.Poison;
            }

            
            showDamage(get_TeamType() == TeamType.Hero, setDamage, damage.damageAtt, damageType, bSangsung);

            // The existing comment explains why units of other raid players skip local HP loss;
            // their number is still shown.
            if (BattleManager.instance.bRaidBattle&& raidIndex != RaidManager.instance.MyUnitIndex)
            {
                //subHp data는 로컬에서만 실행 (sync data는 fixedUpdate 에서 처리)
            }
            else
            {
                set_MinHp(setDamage);
            }
            // Critical hits on a leader that is not a Hero shake the camera.
            if (bLeader && get_TeamType() != TeamType.Hero && damage.bCri == true)
            {
                CameraManager.instance.SetShakeCameara();
            }
            //레이드중 영웅- > 보스 일때 
            if (BattleManager.instance.bRaidBattle && get_TeamType() == TeamType.Monster && damage.con != null && damage.con.raidIndex == RaidManager.instance.MyUnitIndex)
            {

                // In a raid, damage that this client's own unit deals to a Monster adds to
                // myDamage after all modifiers.
                BattleManager.instance.myDamage += setDamage;
            }


            // HP is read after the loss so the death check below uses the new value.
            int changedHp = (int)get_UnitData(UnitDataType.Hp);
            Update_HpGage();

            if (damage.isKnockBack == true)
            {
                // The unit turns toward the attacker before being knocked back from dmgPos.
                m_transform.LookAt(damage.con.get_Pos());

                setKnockBack(0.05f, damage.dmgPos);
            }

            // At 0 HP the death is handled only by the client that owns the unit in a raid: the
            // owning player for heroes, the room master for monsters. Others wait for synced
            // state.
            if (changedHp == 0)
            {
                if (BattleManager.instance.bRaidBattle)
                {
                    if (get_TeamType() == TeamType.Hero)
                    {
                        if (raidIndex != RaidManager.instance.MyUnitIndex)
                        {
                            return;
                        }
                    }
                    else if (!BattleManager.instance.bRoomMaster)//몬스터는 방장이 관리
                    {
                        return;
                    }
                    
                }

                set_AIState(AIState.DIE);
                set_UnitDie();
            }
            else
            {

                set_AIState(AIState.HIT);
            }
        }
    }

    /// <summary>
    /// Knockback is skipped while an interrupt or SPA component is present; otherwise the unit
    /// needs a KnockBackComponent.
    /// </summary>
    void setKnockBack(float nRunTime,Vector3 dmgPos)
    {
        if (componentDic.ContainsKey(ComponentType.InterruptComponent) == false && componentDic.ContainsKey(ComponentType.SPAComponent) == false)
        {
            ((KnockBackComponent)componentDic[ComponentType.KnockBackComponent]).setKnockBack(nRunTime, dmgPos);
        }
    }

    /// <summary>
    /// Subtracts exactly the current HP, so a live unit drops to 0 and dies without the defence,
    /// critical or unbeatable handling of set_Damage.
    /// </summary>
    public void set_SuicideUnit()
    {
        if (check_UnitLive() == true)
        {
            int changedHp = (int)get_UnitData(UnitDataType.Hp);
            set_MinHp(changedHp);

            Update_HpGage();
            set_AIState(AIState.DIE);
            set_UnitDie();
        }
    }

    /// <summary>
    /// Hero units owned as Unit mark the party as no longer all alive and update the UI; Friend
    /// units switch to DESTROY instead of DIE. Monsters other than copies play a sound, drop
    /// rewards and are counted by BattleManager.
    /// </summary>
    public void set_UnitDie()
    {
        AIState state = AIState.DIE;

        TeamType teamType = get_TeamType();
        if (teamType == TeamType.Hero)
        {
            if (unitOwnerType == UNIT_OWNER.Unit)
            {
                GameData.bAllLive = false;
                UIManager.instance.m_pGameUI.set_Die(true, this);

                SoundManager.instance.playUnitFxSound(get_UnitTable().dieSnd, 0.5f);
            }
            else if (unitOwnerType == UNIT_OWNER.Friend)
            {
                state = AIState.DESTROY;
                EffectManager.instance.make_FriendDieEffect(get_UnitEventHandler().damageTrnas.position);
            }
        }
        else if (teamType == TeamType.Monster)
        {
            if (unitOwnerType != UNIT_OWNER.UnitCopy)
            {

                SoundManager.instance.playUnitFxSound(get_UnitTable().dieSnd, 0.5f);

                // Bosses and goblins share the death effect; a boss also kills all units, and a
                // goblin records its table ID when bRunGoblin is false.
                if (get_UnitTable().unitType == UnitType.Boss || get_UnitTable().unitType == UnitType.Goblin)
                {
                    EffectManager.instance.addOneShotEffect(TextData.StateEffectPath("Death_effect"), get_transform, Vector3.zero);

                    bool bBoss = false;
                    if (get_UnitTable().unitType == UnitType.Boss)
                    {
                        bBoss = true;
                        UnitManager.instance.set_AllKill();
                    }
                    else if (BattleManager.instance.bRunGoblin == false)
                    {
                        GameData.killGoblinIdx = get_UnitTable().tableID;
                    }

                    EffectManager.instance.addOneShotEffect(TextData.EtcEffectPath("Boss_Dead"), EffectManager.instance.effectTrans, get_Pos());

                    // The random delay of 0.3 to 0.6 is used only for goblin drops; boss drops use
                    // a fixed 0.8.
                    float endTime = UnityEngine.Random.Range(0.3f, 0.6f);
                    if (get_UnitTable().unitType == UnitType.Boss)
                    {
                        InGameItemManager.instance.set_BossDropItem(get_DropItem(), get_Pos() + itemDropPos, new Vector3(15f, 0, 0), 0.8f, 3.5f, bBoss);
                    }
                    else
                    {
                        InGameItemManager.instance.set_GoblinDropItem(get_DropItem(), get_Pos() + itemDropPos, new Vector3(15f, 0, 0), endTime, 3.5f, bBoss);
                    }
                }
                else
                {

                    EffectManager.instance.addOneShotEffect(TextData.EtcEffectPath("Money"), EffectManager.instance.effectTrans, get_Pos() + itemDropPos);
                    // Ordinary monsters show the money effect and drop each item with its own
                    // random delay; a null list drops nothing.
                    ItemData[] dropItemList = get_DropItem();
                    if (dropItemList != null)
                    {
                        for (int i = 0; i < dropItemList.Length; i++)
                        {
                            float endTime = UnityEngine.Random.Range(0.3f, 0.6f);
                            InGameItemManager.instance.make_InGameItem(get_Pos() + itemDropPos, new Vector3(15f, 0, 0), endTime, dropItemList[i], false);
                        }
                    }
                }

                #region Raid

                // In raid battles every non-copy monster death adds the Boss_Dead effect.
                if (Main.instance.mainState == MainState.RaidBattle)
                {
                    EffectManager.instance.addOneShotEffect(TextData.EtcEffectPath("Boss_Dead"), EffectManager.instance.effectTrans, get_Pos());
                }

                #endregion
                BattleManager.instance.set_DieMonster();
            }
        }

        // Applied for every team, so units on neither branch still go to DIE.
        set_AIState(state);
    }

    /// <summary>
    /// Shows the unit again, unhides the HP gauge and clears the hero's die mark in the UI.
    /// </summary>
    public void set_UnitRevival()
    {
        destroy_Tombstone();
        set_HideHpGage(false);

        if (get_TeamType() == TeamType.Hero)
        {
            UIManager.instance.m_pGameUI.set_Die(false, this);
        }
    }


    /// <summary>
    /// Forwards the HP loss to the DataComponent.
    /// </summary>
    public void set_MinHp(int damage)
    {
        ((DataComponent)componentDic[ComponentType.DataComponent]).set_MinHp(damage);
    }

    public void set_AddHp(int add)
    {
        ((DataComponent)componentDic[ComponentType.DataComponent]).set_AddHp(add);
    }

    public void set_Wait()
    {
        ((AnimationComponent)componentDic[ComponentType.AniComponent]).set_Animation(AniState.IDLE);
    }

    public void set_LookAtTarget(Vector3 pos)
    {
        ((AIComponent)componentDic[ComponentType.AIComponent]).LookAtTarget(pos);
    }

    public void set_Move(Vector3 targetPos)
    {
        ((MoveComponent)componentDic[ComponentType.MoveComponent]).set_Move(targetPos);
    }

    /// <summary>
    /// Does nothing for units without a MoveComponent.
    /// </summary>
    public void set_MoveStop()
    {
        if (componentDic.ContainsKey(ComponentType.MoveComponent) == true)
            ((MoveComponent)componentDic[ComponentType.MoveComponent]).stop_Move();
    }

    public void set_NavEnabled(bool use)
    {
        ((MoveComponent)componentDic[ComponentType.MoveComponent]).set_NavEnabled(use);
    }

    /// <summary>
    /// Returns the current value and then advances it: after init the first call gives 0, the next
    /// 1.
    /// </summary>
    public int get_UniqueID()
    {
        return m_nUniqueID++;
    }

    public GameObject get_Obj()
    {
        return obj;
    }

    public Transform get_transform
    {
        get
        {
            return m_transform;
        }
    }

    public Vector3 get_ItemDropPos()
    {
        return itemDropPos;
    }

    public UnitEventHandler get_UnitEventHandler()
    {
        return m_evtHandle;
    }

    /// <summary>
    /// Returns Vector3.zero and logs the table ID when the object is missing.
    /// </summary>
    public Vector3 get_Pos()
    {
        if (obj == null)
        {
            Debug.LogError("get_Pos obj is Null:" + get_UnitData(UnitDataType.TableID));
            return Vector3.zero;
        }
        return m_transform.position;
    }

    /// <summary>
    /// Reads the CharacterController through the DataComponent.
    /// </summary>
    public CharacterController get_CharacterController()
    {
        return componentDic[ComponentType.DataComponent].get_CharacterCon();
    }

    /// <summary>
    /// Uses the move component's nav height when present, otherwise the CharacterController's
    /// height.
    /// </summary>
    public float get_NavHeight()
    {
        if (componentDic.ContainsKey(ComponentType.MoveComponent) == true)
            return componentDic[ComponentType.MoveComponent].get_NavHeight();
        return get_CharacterController().height;
    }

    /// <summary>
    /// Returns null for units without a MoveComponent.
    /// </summary>
    public NavMeshAgent get_NavMeshAgent()
    {
        if (componentDic.ContainsKey(ComponentType.MoveComponent) == true)
        {
            return ((MoveComponent)componentDic[ComponentType.MoveComponent]).get_NavMeshAgent();	
        }
        return null;
    }

    public NormalAttackData get_NormalAttackData()
    {
        return ((AttackComponent)componentDic[ComponentType.AttackComponent]).get_NormalAttackData();
    }

    public SkillAttackData get_SkillAttackData()
    {
        return ((SkillComponent)componentDic[ComponentType.SkillComponent]).get_SkillAttackData();
    }

    public ComponentController get_TargetUnit()
    {
        return componentDic[ComponentType.AIComponent].get_Target();
    }

    public ComponentController get_LastAttackUnit()
    {
        return ((AIComponent)componentDic[ComponentType.AIComponent]).get_LastAttackUnit();
    }

    public TeamType get_TeamType()
    {
        return componentDic[ComponentType.DataComponent].get_TeamType();
    }

    public Att get_UnitAtt()
    {
        return componentDic[ComponentType.DataComponent].get_UnitAtt();
    }

    public UnitAttackType get_UnitAttackType()
    {
        return componentDic[ComponentType.DataComponent].get_UnitAttackType();
    }

    public Vector3 get_HeadPos()
    {
        return ((DamageComponent)componentDic[ComponentType.DamageComponent]).headPos;
    }

    public UnitTableData get_UnitTable()
    {
        return componentDic[ComponentType.DataComponent].get_UnitTable();
    }

    public HeroAIType get_HeroAI()
    {
        return componentDic[ComponentType.AIComponent].get_HeroAI();
    }

    /// <summary>
    /// Returns 0 when no DataComponent exists, so eventDelegate treats such a unit as already dead.
    /// </summary>
    public float get_UnitData(UnitDataType type)
    {
        if (componentDic.ContainsKey(ComponentType.DataComponent) == false)
        {
            Debug.LogWarning("UnitDataType:"+type);
            return 0.0f;
        }

        return componentDic[ComponentType.DataComponent].get_UnitData(type);
    }
    /// <summary>
    /// Only logs a warning before the lookup, so callers still need the DataComponent present.
    /// </summary>
    public UnitData get_UnitData()
    {
        if (componentDic.ContainsKey(ComponentType.DataComponent) == false)
        {
            Debug.LogWarning("get_UnitData Not Contain");
        }
        return componentDic[ComponentType.DataComponent].get_UnitData();
    }

    public ItemData[] get_DropItem()
    {
        return ((DataComponent)componentDic[ComponentType.DataComponent]).get_DropItem();
    }

    public float get_UnitHpPer()
    {
        return componentDic[ComponentType.DataComponent].get_UnitHpPer();
    }

    public float get_OriData(UnitDataType type)
    {
        return ((DataComponent)componentDic[ComponentType.DataComponent]).get_OriData(type);
    }

    public float get_UnitRadius()
    {
        return componentDic[ComponentType.DataComponent].get_UnitRadius();
    }

    public AniState get_AniState()
    {
        return componentDic[ComponentType.AniComponent].get_AniState();
    }

    public float get_AniSpeed(AniState _aniState)
    {
        return ((AnimationComponent)componentDic[ComponentType.AniComponent]).get_AniSpeed(_aniState);
    }

    public AIState get_AIState()
    {
        return componentDic[ComponentType.AIComponent].get_AIState();
    }
    public RaidAIType get_RaidAIType()
    {
        return componentDic[ComponentType.AIComponent].get_RaidAIType();
    }

    public SkillCondiTargetType get_SkillCondiTargetType()
    {
        return componentDic[ComponentType.DataComponent].get_SkillCondiTargetType();
    }

    public SkillCondiType get_SkillCondiType()
    {
        return componentDic[ComponentType.DataComponent].get_SkillCondiType();
    }

    public float get_SkillCondiValue()
    {
        return componentDic[ComponentType.DataComponent].get_SkillCondiValue();
    }

	/// <summary>
	/// Cooldown reported by the SkillComponent.
	/// </summary>
	public float unitSkillCoolTime
	{
		get
		{
			return componentDic[ComponentType.SkillComponent].get_CoolTime();
		}
	}

    public bool isDrawSkillArea()
    {
        return ((SkillComponent)componentDic[ComponentType.SkillComponent]).isDrawSkillArea();
    }

    /// <summary>
    /// Maps buff and debuff skills to buff kinds; AllDmgSelfBuff shares the attack-up kind.
    /// Unlisted types log an error and fall back to AtkDamageUp.
    /// </summary>
    BuffSkillType get_BuffSkillType(SkillType _skillBuff)
    {
        BuffSkillType _type = BuffSkillType.AtkDamageUp;
        switch (_skillBuff)
        {
            case SkillType.Buff_Atk:
            case SkillType.AllDmgSelfBuff:
                _type = BuffSkillType.AtkDamageUp;
                break;
            case SkillType.Buff_Atk_Spd:
                _type = BuffSkillType.AtkSpeedUp;
                break;
            case SkillType.Slow:
                _type = BuffSkillType.MoveSpeedDown;
                break;
            case SkillType.Binding:
                _type = BuffSkillType.MoveBinding;
                break;
            default:
                Debug.LogError("get_BuffSkillType - Unknown SkillBuffType :" + _skillBuff);
                break;
        }
        return _type;
    }

    /// <summary>
    /// Scales AttackDamage by a random 0.95 to 1.05 and truncates: 200 gives 190 to 210.
    /// </summary>
    private int get_NormalAttackDamage()
    {
        float rnd = Random.Range(0.95f, 1.05f);

        return (int)(get_UnitData(UnitDataType.AttackDamage) * rnd);
    }

    /// <summary>
    /// A missing spawn transform yields the world origin.
    /// </summary>
    Vector3 get_TransPos(Transform tr)
    {
        if (tr == null)
        {
            return Vector3.zero;
        }
        return tr.position;
    }

    /// <summary>
    /// MyTeam resolves to the unit's own team and any other value to the opposite team; a unit that
    /// is neither Hero nor Monster gets Hero.
    /// </summary>
    TeamType get_SkillTargetTeamType(SkillCondiTargetType skillTargetType)
    {
        TeamType getType = TeamType.Hero;

        if (get_TeamType() == TeamType.Hero)
        {
            getType = (skillTargetType == SkillCondiTargetType.MyTeam ? TeamType.Hero : TeamType.Monster);
        }
        else if (get_TeamType() == TeamType.Monster)
        {
            getType = (skillTargetType == SkillCondiTargetType.MyTeam ? TeamType.Monster : TeamType.Hero);
        }

        return getType;
    }

    #region Bool Function
    /// <summary>
    /// True while an unbeatable component is active, or during a teleport move that has an SPA
    /// component.
    /// </summary>
    public bool check_Unbeatable()
    {
        if (componentDic.ContainsKey(ComponentType.Unbeatable) == true)
        {
            return true;
        }

        #region teleport
        if (isTeleportMove && componentDic.ContainsKey(ComponentType.SPAComponent))
        {
            return true;
        }
        #endregion
        return false;
    }

    public bool check_Component(ComponentType type)
    {
        if (componentDic.ContainsKey(type) == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the roll is 1 to 100; Cri 25 crits on 25
    /// of 100 values.
    /// </summary>
    public bool check_Cri()
    {
        return (Random.Range(1, 101) <= get_UnitData(UnitDataType.Cri));
    }

    /// <summary>
    /// Virtual so subclasses can change resistance; the base resists when rndNum is at most the
    /// Resist stat.
    /// </summary>
    public virtual bool check_Resist(int rndNum)
    {
        return (rndNum <= get_UnitData(UnitDataType.Resist));
    }

    /// <summary>
    /// True when the damage attribute counters the unit's: FIRE over WOOD, WATER over FIRE, WOOD
    /// over WATER, LIGHT over DARK and DARK over LIGHT.
    /// </summary>
    bool check_SangSung(Att damageAtt)
    {
        Att unitAtt = get_UnitAtt();

        switch (damageAtt)
        {
            case Att.FIRE:
                if (unitAtt == Att.WOOD)
                    return true;
                break;
            case Att.WATER:
                if (unitAtt == Att.FIRE)
                    return true;
                break;
            case Att.WOOD:
                if (unitAtt == Att.WATER)
                    return true;
                break;
            case Att.LIGHT:
                if (unitAtt == Att.DARK)
                    return true;
                break;
            case Att.DARK:
                if (unitAtt == Att.LIGHT)
                    return true;
                break;
            case Att.NONE:
            case Att.Max:
                return false;
            default:
                Debug.LogError("Unkown damageAtt Type:" + damageAtt);
                break;
        }

        return false;
    }

    /// <summary>
    /// Units without an AttackComponent can never attack.
    /// </summary>
    public bool check_AvailableAttack()
    {
        if (componentDic.ContainsKey(ComponentType.AttackComponent) == false)
        {
            Debug.Log(TextData.Red("None AttackComponent"));
            return false;
        }

        return componentDic[ComponentType.AttackComponent].check_AvailableAttack();
    }

    /// <summary>
    /// Any control (Madge) or silence component blocks skills.
    /// </summary>
    public bool check_SkillCondi()
    {
        if (check_Component(ComponentType.MadgeComponent) == true)
            return false;
        if (check_Component(ComponentType.SilenceComponent) == true)
            return false;

        return true;
    }

    /// <summary>
    /// The skill must be ready with no silence or copy component, and only then is the AI asked.
    /// </summary>
    public bool check_AvailableSkill()
    {
        bool ret = (((SkillComponent)componentDic[ComponentType.SkillComponent]).check_AvailableSkill() && check_Component(ComponentType.SilenceComponent) == false && check_Component(ComponentType.CopyComponent) == false);
        if (ret == true)
        {
            ret = componentDic[ComponentType.AIComponent].check_AvailableSkill();
        }
        return ret;
    }

    public bool check_AvaliableMove()
    {
        return componentDic[ComponentType.AIComponent].check_AvailableMove();
    }

    /// <summary>
    /// False before init has created the dictionary; otherwise HP must be above 0 and the AI must
    /// report the unit alive.
    /// </summary>
    public bool check_UnitLive()
    {
        if(componentDic == null)
        {
            if (TextData.debug)
            {
                Debug.LogWarning("1111111");
            }
            return false;
        }
        bool CheckHp = (get_UnitData(UnitDataType.Hp) > 0) ? true : false;
        bool CheckState = ((AIComponent)componentDic[ComponentType.AIComponent]).check_Live();
        
        return (CheckState && CheckHp);
    }

    /// <summary>
    /// Only the condition type configured for this unit can pass. CheckAttackPer rolls
    /// Random.Range(1, 100), which yields 1 to 99, so a value of 30 passes on 30 of 99 values; the
    /// area conditions are counted by the SkillComponent.
    /// </summary>
    public bool check_SkillCondi(SkillCondiType skillCondiType)
    {
        if (check_AvailableSkill() == false)
        {
            return false;
        }

        if (skillCondiType != get_SkillCondiType())
        {
            return false;
        }

        bool bReady = false;
        TeamType skillTargetTeamType = get_SkillTargetTeamType(get_SkillCondiTargetType());
        int _SkillCondiValue = (int)get_SkillCondiValue();
        SkillComponent skillComponent = ((SkillComponent)componentDic[ComponentType.SkillComponent]);
        switch (skillCondiType)
        {
            case SkillCondiType.CheckAttackPer:
                bReady = UnityEngine.Random.Range(1, 100) <= _SkillCondiValue;
                break;
            case SkillCondiType.SkillAreaUnitNum:
                bReady = skillComponent.check_SkillAreaUnitNum(skillCondiType, skillTargetTeamType, Att.NONE, UnitAttackType.None, _SkillCondiValue);
                break;
            case SkillCondiType.SkillAreaHpLowPer:
                bReady = skillComponent.check_SkillAreaUnitNum(skillCondiType, skillTargetTeamType, Att.NONE, UnitAttackType.None, _SkillCondiValue);
                break;
            case SkillCondiType.AllAreaSameAttackType:
                bReady = skillComponent.check_SkillAreaUnitNum(skillCondiType, skillTargetTeamType, Att.NONE, get_UnitAttackType(), _SkillCondiValue);
                break;
            case SkillCondiType.AllAreaSameAtt:
                bReady = skillComponent.check_SkillAreaUnitNum(skillCondiType, skillTargetTeamType, get_UnitAtt(), UnitAttackType.None, _SkillCondiValue);
                break;
            case SkillCondiType.AllAreaUnitNum:
                bReady = skillComponent.check_SkillAreaUnitNum(skillCondiType, skillTargetTeamType, Att.NONE, UnitAttackType.None, _SkillCondiValue);
                break;
            default:
                Debug.LogError("check_SkillCondi() Unkown SkillCondiType:" + skillCondiType);
                break;
        }

        return bReady;
    }
    #endregion

    /// <summary>
    /// Requires the AI component to be a HeroAIComponent.
    /// </summary>
    public void change_HeroAI(HeroAIType type)
    {
        ((HeroAIComponent)componentDic[ComponentType.AIComponent]).change_HeroAI(type);
    }

    /// <summary>
    /// Tints the unit now and lets UpdateMaterialColor revert to white after nTime seconds; a time
    /// of 0 or below leaves the tint in place until another change.
    /// </summary>
    public void change_ColorByTime(float nTime, Color color)
    {
        m_nColorTimeCnt = nTime;
        Change_MaterialColor(color);
    }

    /// <summary>
    /// Sets the "_Color" property on every cached material.
    /// </summary>
    void Change_MaterialColor(Color _color)
    {
        foreach(var mat in m_materials)
        {
            mat.SetColor("_Color", _color);
        }
    }

    public void revival_Hero()
    {
        ((HeroAIComponent)componentDic[ComponentType.AIComponent]).revival_Hero();
    }

    /// <summary>
    /// Moves the unit to revivalPos before the hero AI revives it.
    /// </summary>
    public void revival_HeroUI(Vector3 revivalPos)
    {
        get_transform.position = revivalPos;
        ((HeroAIComponent)componentDic[ComponentType.AIComponent]).revival_Hero();
    }

    public void return_MyPos(Vector3 pos)
    {
        ((MoveComponent)componentDic[ComponentType.MoveComponent]).return_MyPos(pos);
    }

    public void set_Attack()
    {
        ((AttackComponent)componentDic[ComponentType.AttackComponent]).set_Attack();
    }

    public float get_AniPlayCnt()
    {
        return ((AnimationComponent)componentDic[ComponentType.AniComponent]).get_AniPlayCnt();
    }
    #region 월드 레이드

    /// <summary>
    /// Raid boss variant: needs a RaidBossSkillComponent in the skill slot and a
    /// MonsterRaidAIComponent in the AI slot, whose useSkillIndex selects the skill. Refuses, with
    /// an error log, after the battle has a result or when the skill is unavailable.
    /// </summary>
    public bool run_BossSkill()
    {
        if (BattleManager.instance.battleResult != BattleResult.None)
        {
            Debug.LogError("--------------------------------------------BattleResult.None--------------------------------------------");
            return false;
        }

        if (check_AvailableSkill() == false)
        {
            Debug.LogError("--------------------------------------------check_AvailableSkill false--------------------------------------------");
            return false;
        }

        ((RaidBossSkillComponent)componentDic[ComponentType.SkillComponent]).set_BossSkill(((MonsterRaidAIComponent)componentDic[ComponentType.AIComponent]).useSkillIndex);
        return true;
    }

   
    public void update_CastingSkillArea(float value)
    {
        ((RaidBossSkillComponent)componentDic[ComponentType.SkillComponent]).update_CastingSkillArea(value);
    }

    /// <summary>
    /// Skill level is the raid boss level plus 1. BossMeteor fires a separate command at each
    /// non-null skill area's position and target; other skills use the same spawn and target rules
    /// as use_unitSkill.
    /// </summary>
    public void use_bossSkill(int skillID)
    {
        if (get_TeamType() == TeamType.Hero)
        {
            if (get_UnitTable().isSkillAni == false)
            {
                SoundManager.instance.playUnitFxSound(get_UnitTable().skillSnd, 1f);
            }
        }

        if (skillID > 0)
        {
            UnitSkillCmdData cmd = new UnitSkillCmdData(skillID, RaidManager.instance.bossSkillLevel + 1, false);

            UnitTableData unitTableData = get_UnitTable();

            //------------------------------UnitSkillCmdData---------------------------------
            cmd.m_att = unitTableData.unitAtt;
            cmd.m_bHeroSkill = (get_TeamType() == TeamType.Hero);
            cmd.con = this;
            if (cmd.skillType == SkillType.BossMeteor)
            {
                BossSkillAreaData[] bossSkillAreaArr = get_BossSkillAreaData();
                if (bossSkillAreaArr != null)
                {
                    for (int i = 0; i < bossSkillAreaArr.Length; i++)
                    {
                        if (bossSkillAreaArr[i] == null)
                        {
                            continue;
                        }

                        UnitSkillCmdData cmd2 = new UnitSkillCmdData(skillID, RaidManager.instance.bossSkillLevel + 1, false);

                        //------------------------------UnitSkillCmdData---------------------------------
                        cmd2.m_att = unitTableData.unitAtt;
                        cmd2.m_bHeroSkill = (get_TeamType() == TeamType.Hero);
                        cmd2.con = this;
                        cmd2.m_pos = bossSkillAreaArr[i].targetPos;
                        cmd2.m_rot = m_transform.rotation;
                        cmd2.m_target = bossSkillAreaArr[i].targetObj;

                        SkillManager.instance.runUnitSkill(cmd2);
                    }
                }
                else
                {
                    Debug.LogError("use_BossSkill  bossSkillAreaArr != null");
                }
            }
            else
            {
                switch (get_SkillAttackData().atk_spawnPosType)
                {
                    case PosType.MyPos:
                        cmd.m_pos = get_TransPos(get_SkillAttackData().atk_spwanPos);
                        break;
                    case PosType.TargetPos:
                        Vector3 targetPos = get_Pos() + get_transform.forward * 20.0f;
                        if (get_TargetUnit() != null)
                        {
                            targetPos = get_TargetUnit().get_Pos();
                        }
                        cmd.m_pos = targetPos;
                        break;
                    case PosType.BipadChildren:
                        cmd.m_bUnitSkillTr = true;
                        break;
                }
                cmd.m_rot = m_transform.rotation;

                if (get_TargetUnit() != null)
                {
                    cmd.m_target = get_TargetUnit().get_Obj();
                }
                else
                {
                    cmd.m_target = BattleManager.instance.getProtectedObj();
                }

                SkillManager.instance.runUnitSkill(cmd);
            }
        }
        else
        {
            Debug.LogError("RaidBoss Skill Id is Zero: [UnitTableID]:" + get_UnitData(UnitDataType.TableID));
        }
    }
	/// <summary>
	/// Requires a RaidBossSkillComponent in the skill slot.
	/// </summary>
	public void remove_AllSkillArea()
	{
		((RaidBossSkillComponent)componentDic[ComponentType.SkillComponent]).remove_AllSkillArea();
	}

    /// <summary>
    /// For BossMeteor the boss sets up all skill areas and then draws them; other skill types show
    /// no casting area.
    /// </summary>
    public void set_CastingArea()
    {
        SkillType _skillType = castSkillCmd.skillType;
        switch (_skillType)
        {
            case SkillType.BossMeteor:
                 ((RaidBossSkillComponent)componentDic[ComponentType.SkillComponent]).set_AllSkillArea();
				((RaidBossSkillComponent)componentDic[ComponentType.SkillComponent]).draw_AllSkillArea();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Areas filled by set_AllSkillArea and read by use_bossSkill for meteor targets.
    /// </summary>
    BossSkillAreaData[] get_BossSkillAreaData()
    {
        return ((RaidBossSkillComponent)componentDic[ComponentType.SkillComponent]).bossSkillAreaData;
    }
    #endregion
}
