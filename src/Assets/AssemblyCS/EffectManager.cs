/// <summary>
/// Central factory for visual effects: it loads effect prefabs from Resources, instantiates them,
/// and parents, positions and scales each copy on a unit, a given transform or the manager's own
/// transform. A static singleton is set in Awake or found lazily through instance, and Start
/// preloads the fixed prefabs into fields, so make_StageObj, the damage-number pool, hit effects
/// and the grade effects depend on Start having run first. Other prefabs are fetched by path
/// through getEffect, which caches each load result in a hashtable until deleteEffect,
/// deleteAllEffect or application quit clears it. Damage numbers come from a reusable pool of
/// inactive objects, while select markers, the castle screen effect and the directional light are
/// single shared instances switched on and off here.
/// </summary>
public class EffectManager : UnityEngine.MonoBehaviour {
    private bool bLoading;
    protected bool m_bAwake;
    public UnityEngine.Light directionLight;
    /// <summary>
    /// Cache from Resources path to the loaded object; a path that failed to load is stored with a
    /// null value and is not retried until its entry is removed.
    /// </summary>
    private System.Collections.Hashtable particleData = new System.Collections.Hashtable();
    private UnityEngine.Object m_pStun_hitEffect;
    private UnityEngine.Object m_pMonstermageEffect;
    private UnityEngine.Object m_pCastleDamageEffect;
    private UnityEngine.Object m_pMonsterDamageNum;
    private UnityEngine.Object m_pSkillShadow;
    private UnityEngine.Object m_pTripleSkillObj;
    private UnityEngine.Object m_pRunSmoke;
    private UnityEngine.Object m_pTombstone;
    private UnityEngine.Object m_pmoveLine;
    private UnityEngine.Object m_pUnitItemEffect_2;
    private UnityEngine.Object m_pUnitItemEffect_3;
    private UnityEngine.Object m_pUnitItemEffect_4;
    private UnityEngine.Object m_pUnitEffect_4;
    private UnityEngine.Object m_pUnitEffect_5;
    private UnityEngine.Object m_pUnitEffect_6;
    /// <summary>
    /// Hit prefabs indexed by the integer value of DamageEffType; index 0 and 2 hold the same
    /// prefab and index 1 a different one.
    /// </summary>
    private UnityEngine.Object[] m_pMonsterCriEffect = new UnityEngine.Object[3];
    /// <summary>
    /// At most one castle screen-damage object exists while this reference is non-null;
    /// playCastleHitEffect checks it before spawning another.
    /// </summary>
    private UnityEngine.GameObject m_pTempScreenDamage;
    /// <summary>
    /// Current selection marker for the player side; only one exists at a time and it is replaced
    /// on every new selection.
    /// </summary>
    private UnityEngine.GameObject m_pSelectShadow;
    private UnityEngine.GameObject m_pSelectShadowMonster;
    /// <summary>
    /// Owner that the monster selection marker is attached to, kept so checkRemoveSelMon can remove
    /// the marker when that owner goes away.
    /// </summary>
    private ComponentController m_pSelectShadowConMon;
    /// <summary>
    /// Pool of damage number controls; an inactive GameObject means the entry is free for reuse.
    /// </summary>
    private System.Collections.Generic.List<DamageNumControl> damageNumList = new System.Collections.Generic.List<DamageNumControl>();
    /// <summary>
    /// Number of damage number objects created up front by makeDamageNumPool; the pool grows by one
    /// beyond this whenever all entries are active.
    /// </summary>
    public int m_nDamagePoolCount = 15;
    private UnityEngine.Object m_StageObj;
    private UnityEngine.Object m_StageBossObj;
    private UnityEngine.Object m_WorldBossObj;
    private UnityEngine.Object m_TouchEffectObj;
    /// <summary>
    /// Cached transform of this manager, used as parent for pooled damage numbers, hit effects and
    /// the castle screen effect; it is null until Awake runs.
    /// </summary>
    private UnityEngine.Transform m_trans;
    /// <summary>
    /// Singleton reference, set by Awake or by the instance getter and reset to null on application
    /// quit.
    /// </summary>
    private static EffectManager effMain = null;
    public EffectManager() {}

    public static EffectManager instance {
        get {
            // When no instance is stored yet, the scene is searched for one and its Awake is run
            // right away so the singleton and cached transform are usable before Unity's own Awake
            // call; the m_bAwake guard keeps the later engine call from repeating the setup. If no
            // manager exists in the scene, null is stored and returned, and the search repeats on
            // the next access.
            if (effMain == null) {
                EffectManager found = UnityEngine.Object.FindObjectOfType(typeof(EffectManager)) as EffectManager;
                if (found != null) {
                    found.Awake();
                }
                effMain = found;
            }
            return effMain;
        }
    }

    /// <summary>
    /// Clearing the cache and the static reference on quit keeps no stale manager or loaded objects
    /// reachable through instance after the scene is torn down.
    /// </summary>
    public void OnApplicationQuit() {
        particleData.Clear();
        effMain = null;
    }

    /// <summary>
    /// These three copy the world map stage prefabs loaded in loadBaseEffectObject, so they need
    /// Start to have run first.
    /// </summary>
    public UnityEngine.GameObject make_StageObj() {
        return UnityEngine.Object.Instantiate(m_StageObj) as UnityEngine.GameObject;
    }

    public UnityEngine.GameObject make_StageBossObj() {
        return UnityEngine.Object.Instantiate(m_StageBossObj) as UnityEngine.GameObject;
    }

    public UnityEngine.GameObject make_WorldBossObj() {
        return UnityEngine.Object.Instantiate(m_WorldBossObj) as UnityEngine.GameObject;
    }

    /// <summary>
    /// Guarded so it runs once, whether it is first reached through the instance getter or through
    /// Unity's call.
    /// </summary>
    private void Awake() {
        if (m_bAwake) {
            return;
        }
        m_bAwake = true;
        effMain = this;
        m_trans = transform;
    }

    /// <summary>
    /// directionLight must be assigned in the inspector; it starts hidden and is shown only through
    /// clearLightOn.
    /// </summary>
    private void Start() {
        loadBaseEffectObject();
        directionLight.gameObject.SetActive(false);
    }

    public UnityEngine.Transform effectTrans {
        get { return m_trans; }
    }

    /// <summary>
    /// Loads the resource at effName once and returns the cached object on later calls; a missing
    /// resource gives null each time without a new load attempt.
    /// </summary>
    public UnityEngine.Object getEffect(string effName) {
        if (!particleData.ContainsKey(effName)) {
            particleData.Add(effName, UnityEngine.Resources.Load(effName));
        }
        return particleData[effName] as UnityEngine.Object;
    }

    public void deleteEffect(string effName) {
        if (particleData.ContainsKey(effName)) {
            particleData.Remove(effName);
        }
    }

    public void deleteAllEffect() {
        particleData.Clear();
    }

    /// <summary>
    /// Returns null without instantiating when the prefab cannot be loaded. parents must be
    /// non-null, because its rotation is copied; the position is local to parents while the
    /// rotation is set in world space.
    /// </summary>
    public UnityEngine.GameObject addOneShotEffect(string name, UnityEngine.Transform parents, UnityEngine.Vector3 pos) {
        UnityEngine.Object prefab = getEffect(name);
        if (prefab == null) {
            return null;
        }
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(getEffect(name)) as UnityEngine.GameObject;
        effect.transform.parent = parents;
        effect.transform.localPosition = pos;
        effect.transform.rotation = parents.rotation;
        return effect;
    }

    /// <summary>
    /// Spawned at a world position with no parent and not returned, so its lifetime is left to the
    /// prefab itself.
    /// </summary>
    public void make_FriendDieEffect(UnityEngine.Vector3 pos) {
        UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effect_Obnenix/EtcEffect/Friend_disappear"), pos, UnityEngine.Quaternion.identity);
    }

    /// <summary>
    /// Fills the preloaded prefab fields; only some of them get a null check, and a missing one is
    /// just logged, so later instantiation of that prefab fails instead.
    /// </summary>
    private void loadBaseEffectObject() {
        m_pMonsterCriEffect[0] = UnityEngine.Resources.Load("Effect_Obnenix/damage/General_Hit");
        m_pMonsterCriEffect[1] = UnityEngine.Resources.Load("Effect_Obnenix/damage/Critical_hit");
        m_pMonsterCriEffect[2] = UnityEngine.Resources.Load("Effect_Obnenix/damage/General_Hit");
        m_pCastleDamageEffect = UnityEngine.Resources.Load("Effect_Obnenix/damage/e_pc_damage_screen");
        m_pMonsterDamageNum = UnityEngine.Resources.Load("Effect_Obnenix/Damage/DamageNumControl");
        m_pSkillShadow = UnityEngine.Resources.Load("Effect_Obnenix/EtcEffect/SkillShadow");
        m_pTripleSkillObj = UnityEngine.Resources.Load("Effect_Obnenix/EtcEffect/linker");
        m_pRunSmoke = UnityEngine.Resources.Load("Effect_Obnenix/EtcEffect/RunSmoke");
        m_pmoveLine = UnityEngine.Resources.Load("Effect_Obnenix/EtcEffect/UnitControlMoveLine");
        m_pTombstone = UnityEngine.Resources.Load("Effect_Obnenix/EtcEffect/Tombstone");
        m_pUnitItemEffect_2 = UnityEngine.Resources.Load("Effect_Obnenix/Item/Item_04_Effect");
        m_pUnitItemEffect_3 = UnityEngine.Resources.Load("Effect_Obnenix/Item/Item_05_Effect");
        m_pUnitItemEffect_4 = UnityEngine.Resources.Load("Effect_Obnenix/Item/Item_06_Effect");
        m_pUnitEffect_4 = UnityEngine.Resources.Load("Effect_Obnenix/Unit/Cha04_Effect");
        m_pUnitEffect_5 = UnityEngine.Resources.Load("Effect_Obnenix/Unit/Cha05_Effect");
        m_pUnitEffect_6 = UnityEngine.Resources.Load("Effect_Obnenix/Unit/Cha06_Effect");
        m_StageObj = UnityEngine.Resources.Load("K_UI/WorldMapUI/StageObj");
        m_StageBossObj = UnityEngine.Resources.Load("K_UI/WorldMapUI/StageBossObj");
        m_WorldBossObj = UnityEngine.Resources.Load("K_UI/WorldMapUI/WorldBossObj");
        if (m_pMonsterCriEffect[0] == null) {
            UnityEngine.Debug.LogError("Normal Effect is NULL");
        }
        if (m_pMonsterCriEffect[1] == null) {
            UnityEngine.Debug.LogError("Cri Effect is NULL");
        }
        if (m_pCastleDamageEffect == null) {
            UnityEngine.Debug.LogError("3m_pMonsterEffect is NULL");
        }
        if (m_pMonsterDamageNum == null) {
            UnityEngine.Debug.LogError("4m_pMonsterEffect is NULL");
        }
        if (m_pSkillShadow == null) {
            UnityEngine.Debug.LogError("SkillShadow is Null");
        }
        if (m_pRunSmoke == null) {
            UnityEngine.Debug.LogError("RunSomke is Null");
        }
        if (m_pTombstone == null) {
            UnityEngine.Debug.LogError("Tombstone is Null");
        }
    }

    /// <summary>
    /// The click effect prefab is loaded on first use and kept. z is forced to -2000 whatever the
    /// caller passed, so every touch effect is drawn at the same depth.
    /// </summary>
    public void showTocuchEffect(UnityEngine.Vector3 pos) {
        if (m_TouchEffectObj == null) {
            m_TouchEffectObj = UnityEngine.Resources.Load("K_UI/Effect/Click_Eff");
        }
        pos.z = -2000f;
        UnityEngine.Object.Instantiate(m_TouchEffectObj, pos, UnityEngine.Quaternion.identity);
    }

    /// <summary>
    /// Needs m_pMonsterDamageNum, which loadBaseEffectObject loads in Start, so this must be called
    /// after Start.
    /// </summary>
    public void makeDamageNumPool() {
        for (int i = 0; i < m_nDamagePoolCount; i++) {
            makeDamageNum();
        }
    }

    /// <summary>
    /// Each new damage number is parented under the manager and deactivated, which marks it as free
    /// in the pool.
    /// </summary>
    private void makeDamageNum() {
        UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(m_pMonsterDamageNum) as UnityEngine.GameObject;
        obj.transform.parent = m_trans;
        obj.SetActive(false);
        DamageNumControl control = obj.GetComponent<DamageNumControl>();
        damageNumList.Add(control);
    }

    /// <summary>
    /// Destroys every pooled object and empties the list; getDamageNumObj afterwards grows the pool
    /// again one object at a time.
    /// </summary>
    public void releaseMamageNumPool() {
        for (int i = 0; i < damageNumList.Count; i++) {
            UnityEngine.Object.Destroy(damageNumList[i].gameObject);
        }
        damageNumList.Clear();
    }

    /// <summary>
    /// Scans the pool in order for the first inactive entry, activates it and returns it. If all
    /// are active, one more is created and appended, and the last list entry is returned; for
    /// example, with 15 entries all showing numbers, a 16th is made and returned.
    /// </summary>
    private DamageNumControl getDamageNumObj() {
        for (int i = 0; i < damageNumList.Count; i++) {
            if (!damageNumList[i].gameObject.activeSelf) {
                damageNumList[i].gameObject.SetActive(true);
                return damageNumList[i];
            }
        }
        makeDamageNum();
        return damageNumList[damageNumList.Count - 1];
    }

    /// <summary>
    /// The hit particle is skipped under the low option, but the damage number still shows for
    /// non-hero targets. The cast of type is used as an index into the three-entry array, so only
    /// DamageEffType values 0 to 2 are valid here.
    /// </summary>
    public void playMonsterHitEffect(UnityEngine.Transform parents, UnityEngine.Vector3 pos, UnityEngine.Quaternion rot, bool bHero, int nDamage, Att attackerAtt, DamageEffType type, bool bSangsung) {
        if (!UserMain.instance.optionData.LowOption) {
            UnityEngine.GameObject hit = UnityEngine.Object.Instantiate(m_pMonsterCriEffect[(int)type], pos, rot) as UnityEngine.GameObject;
            hit.transform.parent = m_trans;
        }
        if (!bHero) {
            getDamageNumObj().setDamage(pos, type, attackerAtt, nDamage, bSangsung);
        }
    }

    public void playCastleHitEffect() {
        // With an effect already in place the call does nothing; once that object is destroyed,
        // Unity's null comparison on the field turns true and the next hit can spawn a new one.
        if (!UserMain.instance.optionData.LowOption && m_pTempScreenDamage == null) {
            m_pTempScreenDamage = UnityEngine.Object.Instantiate(m_pCastleDamageEffect) as UnityEngine.GameObject;
            m_pTempScreenDamage.transform.parent = m_trans;
        }
    }

    /// <summary>
    /// The dust size is a quarter of the unit radius (radius 2 gives 0.5), and the dust sits 0.3 up
    /// and behind the owner by the nav agent's radius.
    /// </summary>
    public UnityEngine.GameObject make_RunDust(ComponentController owner) {
        UnityEngine.GameObject dust = UnityEngine.Object.Instantiate(m_pRunSmoke) as UnityEngine.GameObject;
        float size = owner.get_UnitRadius() / 4f;
        dust.GetComponent<ParticleSize>().size = size;
        dust.transform.parent = owner.get_transform;
        dust.transform.localPosition = new UnityEngine.Vector3(0f, 0.3f, -owner.get_NavMeshAgent().radius);
        dust.transform.rotation = owner.get_transform.rotation;
        return dust;
    }

    /// <summary>
    /// The line sits just above the owner's feet and gets the nav agent and color so it can draw
    /// that agent's movement.
    /// </summary>
    public UnityEngine.GameObject make_MoveLine(ComponentController owner, UnityEngine.Color lineColor) {
        UnityEngine.GameObject line = UnityEngine.Object.Instantiate(m_pmoveLine) as UnityEngine.GameObject;
        line.transform.parent = owner.get_transform;
        line.transform.localPosition = new UnityEngine.Vector3(0f, 0.1f, 0f);
        line.GetComponent<UnitControlMoveLine>().setLineRender(owner.get_NavMeshAgent(), lineColor);
        return line;
    }

    /// <summary>
    /// Placed at the owner's world position but not parented, so it stays where the unit was.
    /// </summary>
    public UnityEngine.GameObject make_Tombstone(ComponentController owner) {
        UnityEngine.GameObject tomb = UnityEngine.Object.Instantiate(m_pTombstone) as UnityEngine.GameObject;
        tomb.transform.position = owner.get_Pos();
        return tomb;
    }

    /// <summary>
    /// The shadow is three times the controller radius wide (radius 0.5 gives 1.5 on x and y) with
    /// z kept at 1.
    /// </summary>
    public UnityEngine.GameObject make_SkillShadow(ComponentController owner) {
        UnityEngine.GameObject shadow = UnityEngine.Object.Instantiate(m_pSkillShadow) as UnityEngine.GameObject;
        shadow.transform.parent = owner.get_transform;
        float scale = owner.get_CharacterController().radius * 3f;
        shadow.transform.localScale = new UnityEngine.Vector3(scale, scale, 1f);
        shadow.transform.localPosition = UnityEngine.Vector3.zero;
        return shadow;
    }

    private void destroySelectShadow() {
        if (m_pSelectShadow != null) {
            UnityEngine.Object.Destroy(m_pSelectShadow);
            m_pSelectShadow = null;
        }
    }

    /// <summary>
    /// A null owner only removes the current marker; any other owner replaces it, since a single
    /// marker is kept. With a CharacterController and an object present the scale is radius times 3
    /// times the object's x scale (0.4, 3 and 2 give 2.4); otherwise it is the event handler's
    /// shadow scale y times 0.2.
    /// </summary>
    public void make_SelectShadow(ComponentController owner) {
        if (owner == null) {
            destroySelectShadow();
        } else {
            if (m_pSelectShadow != null) {
                UnityEngine.Object.Destroy(m_pSelectShadow);
            }
            m_pSelectShadow = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effect_Obnenix/Gita/Character_Select_Effect")) as UnityEngine.GameObject;
            m_pSelectShadow.transform.parent = owner.get_transform;
            float scale = 0f;
            UnityEngine.CharacterController controller = owner.get_CharacterController();
            if (controller != null && owner.get_Obj() != null) {
                scale = controller.radius * 3f * owner.get_Obj().transform.localScale.x;
            } else {
                scale = owner.get_UnitEventHandler().getShadowScaleY * 0.2f;
            }
            UtilMain.ParticleScaleChange(m_pSelectShadow, scale);
            m_pSelectShadow.transform.localPosition = UnityEngine.Vector3.zero;
        }
    }

    private void destroyMonsterSelectShadow() {
        if (m_pSelectShadowMonster != null) {
            UnityEngine.Object.Destroy(m_pSelectShadowMonster);
            m_pSelectShadowMonster = null;
            m_pSelectShadowConMon = null;
        }
    }

    /// <summary>
    /// Same one-at-a-time rule as the player marker, but this version loads through the getEffect
    /// cache, uses the shadow scale y as is, and records the owner for checkRemoveSelMon.
    /// </summary>
    public void make_MonsterSelectEffect(ComponentController owner) {
        if (owner == null) {
            destroyMonsterSelectShadow();
        } else {
            if (m_pSelectShadowMonster != null) {
                UnityEngine.Object.Destroy(m_pSelectShadowMonster);
            }
            m_pSelectShadowMonster = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/Gita/Character_Select_Effect_enemy")) as UnityEngine.GameObject;
            m_pSelectShadowMonster.transform.parent = owner.get_transform;
            float scale = owner.get_UnitEventHandler().getShadowScaleY;
            UtilMain.ParticleScaleChange(m_pSelectShadowMonster, scale);
            m_pSelectShadowMonster.transform.localPosition = UnityEngine.Vector3.zero;
            m_pSelectShadowConMon = owner;
        }
    }

    /// <summary>
    /// The casts to object compare by reference, bypassing Unity's overloaded equality, so the
    /// match holds for the very owner instance even if its Unity object is already destroyed.
    /// </summary>
    public void checkRemoveSelMon(ComponentController owner) {
        if (m_pSelectShadowMonster != null && (object)m_pSelectShadowConMon == (object)owner) {
            destroyMonsterSelectShadow();
        }
    }

    /// <summary>
    /// Removes itself after 4 seconds and returns nothing, while make_Grab below returns the same
    /// chain for the caller to remove. Both need a CharacterController on the owner: the chain sits
    /// at the controller's center height and its prefab scale is multiplied by the controller
    /// height, so height 2 doubles it.
    /// </summary>
    public void make_GrabTime(ComponentController owner) {
        UnityEngine.GameObject chain = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/chain")) as UnityEngine.GameObject;
        chain.transform.parent = owner.get_transform;
        UnityEngine.Object.Destroy(chain, 4f);
        UnityEngine.CharacterController controller = owner.get_CharacterController();
        UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
        pos.y = controller.center.y;
        chain.transform.localPosition = pos;
        chain.transform.localScale *= controller.height;
    }

    public UnityEngine.GameObject make_Grab(ComponentController owner) {
        UnityEngine.GameObject chain = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/chain")) as UnityEngine.GameObject;
        chain.transform.parent = owner.get_transform;
        UnityEngine.CharacterController controller = owner.get_CharacterController();
        UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
        pos.y = controller.center.y;
        chain.transform.localPosition = pos;
        chain.transform.localScale *= controller.height;
        return chain;
    }

    /// <summary>
    /// With a null parent the circle stays at the scene root at the prefab's own position.
    /// </summary>
    public UnityEngine.GameObject make_MagicCircleEffect(UnityEngine.Transform parents) {
        UnityEngine.GameObject circle = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/EtcEffect/recal_Celin")) as UnityEngine.GameObject;
        if (parents != null) {
            circle.transform.parent = parents;
            circle.transform.localPosition = new UnityEngine.Vector3(0f, 0.1f, 0f);
        }
        return circle;
    }

    /// <summary>
    /// The flag picks the zombie shield prefab instead of the gold one; both are centered on the
    /// owner.
    /// </summary>
    public UnityEngine.GameObject make_MuJuk(ComponentController owner, bool m_bZombie) {
        string path = "Effect_Obnenix/State/Shild_gold";
        if (m_bZombie) {
            path = "Effect_Obnenix/State/Zombie_Shild";
        }
        UnityEngine.GameObject shield = UnityEngine.Object.Instantiate(instance.getEffect(path)) as UnityEngine.GameObject;
        shield.transform.parent = owner.get_transform;
        shield.transform.localPosition = UnityEngine.Vector3.zero;
        return shield;
    }

    /// <summary>
    /// This and the following status markers sit above the owner at its nav height, so they follow
    /// the unit as children.
    /// </summary>
    public UnityEngine.GameObject make_Stun(ComponentController owner) {
        UnityEngine.GameObject stun = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/Stun")) as UnityEngine.GameObject;
        stun.transform.parent = owner.get_transform;
        stun.transform.localPosition = new UnityEngine.Vector3(0f, owner.get_NavHeight(), 0f);
        return stun;
    }

    public UnityEngine.GameObject make_BoomIcon(ComponentController owner) {
        UnityEngine.GameObject icon = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/TimeBoomIcon")) as UnityEngine.GameObject;
        icon.transform.parent = owner.get_transform;
        icon.transform.localPosition = new UnityEngine.Vector3(0f, owner.get_NavHeight(), 0f);
        return icon;
    }

    public UnityEngine.GameObject make_BoomEffect(ComponentController owner) {
        UnityEngine.GameObject boom = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/Damage/Hit_Electric")) as UnityEngine.GameObject;
        boom.transform.parent = owner.get_transform;
        boom.transform.localPosition = new UnityEngine.Vector3(0f, owner.get_NavHeight(), 0f);
        return boom;
    }

    public UnityEngine.GameObject make_Fear(ComponentController owner) {
        UnityEngine.GameObject fear = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/Debuff_Fear")) as UnityEngine.GameObject;
        fear.transform.parent = owner.get_transform;
        fear.transform.localPosition = new UnityEngine.Vector3(0f, owner.get_NavHeight(), 0f);
        return fear;
    }

    public UnityEngine.GameObject make_AntiMagic(ComponentController owner) {
        UnityEngine.GameObject antiMagic = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/Rodic_buff")) as UnityEngine.GameObject;
        antiMagic.transform.parent = owner.get_transform;
        antiMagic.transform.localPosition = new UnityEngine.Vector3(0f, 0.23f, 0f);
        return antiMagic;
    }

    /// <summary>
    /// The effect is set to be destroyed after 0.5 seconds. Its world position is set before
    /// parenting, and assigning the parent keeps world position, so it stays at the owner's x and z
    /// and the damage effect transform's height.
    /// </summary>
    public UnityEngine.GameObject make_ResistEffect(ComponentController owner) {
        if (owner != null) {
            UnityEngine.GameObject resist = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/RegiEffect")) as UnityEngine.GameObject;
            UnityEngine.Object.Destroy(resist, 0.5f);
            UnityEngine.Vector3 pos = owner.get_Pos();
            pos.y = owner.get_UnitEventHandler().damageEffTrans.position.y;
            resist.transform.position = pos;
            resist.transform.parent = owner.get_transform;
            return resist;
        }
        return null;
    }

    public UnityEngine.GameObject make_Silence(ComponentController owner) {
        UnityEngine.GameObject silence = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/silence")) as UnityEngine.GameObject;
        silence.transform.parent = owner.get_transform;
        silence.transform.localPosition = new UnityEngine.Vector3(0f, owner.get_NavHeight(), 0f);
        return silence;
    }

    public UnityEngine.GameObject make_Angry(ComponentController owner) {
        UnityEngine.GameObject angry = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/State/AngryIcon")) as UnityEngine.GameObject;
        angry.transform.parent = owner.get_transform;
        angry.transform.localPosition = new UnityEngine.Vector3(0f, owner.get_NavHeight(), 0f);
        return angry;
    }

    public UnityEngine.GameObject make_BossCardEffect() {
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/EtcEffect/BossCardEffect")) as UnityEngine.GameObject;
        return effect;
    }

    public UnityEngine.GameObject make_UIAngelEffect(UnityEngine.Transform tr) {
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/EtcEffect/UI_angel")) as UnityEngine.GameObject;
        effect.transform.parent = tr;
        effect.transform.localPosition = UnityEngine.Vector3.zero;
        return effect;
    }

    public UnityEngine.GameObject make_PangPangEffect(UnityEngine.Transform tr) {
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/EtcEffect/PangPang")) as UnityEngine.GameObject;
        effect.transform.parent = tr;
        effect.transform.localPosition = UnityEngine.Vector3.zero;
        return effect;
    }

    /// <summary>
    /// Selects the triple skill text prefab for combo skills and the plain one otherwise; neither
    /// is parented.
    /// </summary>
    public UnityEngine.GameObject make_SkillTextEffect(bool bComboSkill) {
        if (bComboSkill) {
            return UnityEngine.Object.Instantiate(instance.getEffect("K_UI/Effect/TripleSkillTextEffect")) as UnityEngine.GameObject;
        }
        return UnityEngine.Object.Instantiate(instance.getEffect("K_UI/Effect/SkillTextEffect")) as UnityEngine.GameObject;
    }

    /// <summary>
    /// Only parented; the position stays whatever the prefab carried, now relative to tr.
    /// </summary>
    public UnityEngine.GameObject make_VictoryEffect(UnityEngine.Transform tr) {
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/EtcEffect/Girl_effect")) as UnityEngine.GameObject;
        effect.transform.parent = tr;
        return effect;
    }

    /// <summary>
    /// Loaded straight from Resources on each call rather than through the getEffect cache; it sits
    /// one unit above the nav height.
    /// </summary>
    public UnityEngine.GameObject make_DotDamage(ComponentController owner) {
        UnityEngine.GameObject poison = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effect_Obnenix/State/Poison")) as UnityEngine.GameObject;
        poison.transform.parent = owner.get_transform;
        poison.transform.localPosition = new UnityEngine.Vector3(0f, owner.get_NavHeight() + 1f, 0f);
        return poison;
    }

    /// <summary>
    /// Spawns two objects: the main buff effect one unit above nav height, and a companion whose
    /// path is the main path plus "_Ground" at the owner's feet, sized to a quarter of the unit
    /// radius. Only the main effect is returned, and the null check covers only the main prefab.
    /// </summary>
    public UnityEngine.GameObject make_BuffEffect(BuffSkillType type, ComponentController owner) {
        string effectName = get_BuffEffectName(type);
        if (instance.getEffect(effectName) == null) {
            return null;
        }
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(instance.getEffect(effectName)) as UnityEngine.GameObject;
        effect.transform.parent = owner.get_transform;
        effect.transform.localPosition = new UnityEngine.Vector3(0f, owner.get_NavHeight() + 1f, 0f);
        float size = owner.get_UnitRadius() / 4f;
        string groundName = effectName + "_Ground";
        UnityEngine.GameObject ground = UnityEngine.Object.Instantiate(instance.getEffect(groundName)) as UnityEngine.GameObject;
        ground.GetComponent<ParticleSize>().size = size;
        ground.transform.parent = owner.get_transform;
        ground.transform.localPosition = UnityEngine.Vector3.zero;
        return effect;
    }

    /// <summary>
    /// The scale is assigned while the object is still unparented, where local equals world scale;
    /// parenting then keeps that world scale, so the result does not depend on the owner's own
    /// scale.
    /// </summary>
    public UnityEngine.GameObject make_BindingEffect(ComponentController owner) {
        UnityEngine.GameObject binding = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effect_Obnenix/State/Binding")) as UnityEngine.GameObject;
        binding.transform.localScale = owner.get_UnitEventHandler().getShadowScale;
        binding.transform.parent = owner.get_transform;
        binding.transform.localPosition = new UnityEngine.Vector3(0f, 0.01f, 0f);
        return binding;
    }

    public UnityEngine.GameObject make_SpSkillEffect() {
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(instance.getEffect("Effect_Obnenix/EtcEffect/Ui_hadan")) as UnityEngine.GameObject;
        return effect;
    }

    /// <summary>
    /// Only the five listed buff types map to a path; any other type leaves the name null.
    /// </summary>
    private string get_BuffEffectName(BuffSkillType type) {
        string effectName = null;
        switch (type) {
        case BuffSkillType.AtkDamageUp:
            effectName = TextData.BuffEffectPath("BuffAtkDamageUp");
            break;
        case BuffSkillType.AtkDamageDown:
            effectName = TextData.BuffEffectPath("Debuff_attack");
            break;
        case BuffSkillType.AtkSpeedUp:
            effectName = TextData.BuffEffectPath("BuffAtkSpeedUp");
            break;
        case BuffSkillType.AtkSpeedDown:
            effectName = TextData.BuffEffectPath("Debuff_Speed_attack");
            break;
        case BuffSkillType.MoveSpeedDown:
            effectName = TextData.BuffEffectPath("Debuff_MoveSpeed");
            break;
        }
        return effectName;
    }

    /// <summary>
    /// True waits 0.3 seconds in lightOn before showing the light, while false hides it at once; a
    /// false set during that wait is overridden when the coroutine finishes.
    /// </summary>
    public bool clearLightOn {
        set {
            if (value) {
                StartCoroutine(lightOn());
            } else {
                directionLight.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Outside the low option, the castle lightmap is switched on together with the light.
    /// </summary>
    private System.Collections.IEnumerator lightOn() {
        yield return new UnityEngine.WaitForSeconds(0.3f);
        directionLight.gameObject.SetActive(true);
        if (!UserMain.instance.optionData.LowOption) {
            CastleManager.instance.TurnLightMapOn();
        }
    }

    /// <summary>
    /// The prefab path ends with the locale code's string form, so a locale must have a matching
    /// prefab for the load to succeed.
    /// </summary>
    public UnityEngine.GameObject make_BossWarningEffect() {
        return UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("K_UI/Effect/Boss_Texteffect_" + GameData.LocaleCode.ToString())) as UnityEngine.GameObject;
    }

    public UnityEngine.GameObject getMapSmoke() {
        return UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effect_Obnenix/Map/Map_smoke")) as UnityEngine.GameObject;
    }

    /// <summary>
    /// Returns null for null data or a BreakLimit of 0 or less. The prefab is chosen by the highest
    /// tier reached, so 1 picks effect1, 2 picks effect2 and 3 or more, such as 5, picks effect3.
    /// The effect keeps unit scale, copies tr's world rotation and gets a color from the unit
    /// attribute, where the default branch covers DARK and any other value.
    /// </summary>
    public UnityEngine.GameObject make_BreakLimitEffect(UnityEngine.Transform tr, UnitData data, float _sizePer) {
        if (data != null && data.BreakLimit > 0) {
            string path = string.Empty;
            if (data.BreakLimit >= 3) {
                path = "Effect_Obnenix/Unit/ChoGanghwa_cha_effect3";
            } else if (data.BreakLimit >= 2) {
                path = "Effect_Obnenix/Unit/ChoGanghwa_cha_effect2";
            } else if (data.BreakLimit >= 1) {
                path = "Effect_Obnenix/Unit/ChoGanghwa_cha_effect1";
            }
            UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(path)) as UnityEngine.GameObject;
            UnityEngine.Transform effectTr = effect.transform;
            effectTr.parent = tr;
            effectTr.localPosition = UnityEngine.Vector3.zero;
            effectTr.localScale = UnityEngine.Vector3.one;
            effectTr.rotation = tr.rotation;
            switch (data.unitAtt) {
            case Att.FIRE:
                effect.GetComponent<EffectColorChange>().SetColor(new UnityEngine.Color(1f, 0.29411766f, 0.09019608f));
                break;
            case Att.WATER:
                effect.GetComponent<EffectColorChange>().SetColor(new UnityEngine.Color(0.09019608f, 0.35686275f, 1f));
                break;
            case Att.WOOD:
                effect.GetComponent<EffectColorChange>().SetColor(new UnityEngine.Color(0.15294118f, 0.8392157f, 0.32941177f));
                break;
            case Att.LIGHT:
                effect.GetComponent<EffectColorChange>().SetColor(new UnityEngine.Color(0.74509805f, 0.8392157f, 0.15294118f));
                break;
            default:
                effect.GetComponent<EffectColorChange>().SetColor(new UnityEngine.Color(0.6313726f, 0.08235294f, 0.91764706f));
                break;
            }
            // A size factor of exactly 1 skips resizing and leaves the prefab's own particle size.
            if (_sizePer != 1f) {
                effect.GetComponent<ParticleSize>().SetSize(_sizePer);
            }
            return effect;
        }
        return null;
    }

    /// <summary>
    /// Two prefabs with two variants each: up to 3 stars give Bbob1_4 variant 0, 4 stars Bbob1_4
    /// variant 1, 5 stars Bbob5_6 variant 0, and 6 or more Bbob5_6 variant 1.
    /// </summary>
    public BBobEffect make_BbobEffect(int starNum) {
        string path = "Effect_Obnenix/EtcEffect/Bbob1_4";
        int effectIndex = 0;
        if (starNum >= 5) {
            if (starNum > 5) {
                effectIndex = 1;
            }
            path = "Effect_Obnenix/EtcEffect/Bbob5_6";
        } else if (starNum > 3) {
            effectIndex = 1;
        }
        UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(path)) as UnityEngine.GameObject;
        BBobEffect bbob = obj.GetComponent<BBobEffect>();
        bbob.set_Effect(effectIndex);
        return bbob;
    }

    /// <summary>
    /// Returns null unless reinforce is above 0. The color table matches make_BreakLimitEffect; the
    /// effect is laid flat by a local -90 degree x rotation, and the reinforce level, color and
    /// size factor are handed to GanghwaEffect.
    /// </summary>
    public UnityEngine.GameObject make_ReinforceEffect(UnityEngine.Transform tr, UnitData data, float _sizePer) {
        if (data != null && data.reinforce > 0) {
            UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Effect_Obnenix/Unit/Ganghwa")) as UnityEngine.GameObject;
            UnityEngine.Transform effectTr = effect.transform;
            effectTr.parent = tr;
            effectTr.localPosition = new UnityEngine.Vector3(0f, 0.01f, 0f);
            effectTr.localScale = UnityEngine.Vector3.one;
            effectTr.localEulerAngles = new UnityEngine.Vector3(-90f, 180f, 0f);
            UnityEngine.Color color = UnityEngine.Color.white;
            switch (data.unitAtt) {
            case Att.FIRE:
                color = new UnityEngine.Color(1f, 0.29411766f, 0.09019608f);
                break;
            case Att.WATER:
                color = new UnityEngine.Color(0.09019608f, 0.35686275f, 1f);
                break;
            case Att.WOOD:
                color = new UnityEngine.Color(0.15294118f, 0.8392157f, 0.32941177f);
                break;
            case Att.LIGHT:
                color = new UnityEngine.Color(0.74509805f, 0.8392157f, 0.15294118f);
                break;
            default:
                color = new UnityEngine.Color(0.6313726f, 0.08235294f, 0.91764706f);
                break;
            }
            effect.GetComponent<GanghwaEffect>().set_GanghwaEffect(data.reinforce, color, _sizePer);
            return effect;
        }
        return null;
    }

    /// <summary>
    /// Only 4, 5 and 6 stars have a prefab; every other star count returns null before anything is
    /// created. The prefabs come from Start, so this needs Start to have run.
    /// </summary>
    public UnityEngine.GameObject make_UnitGradeEffect(UnityEngine.Transform tr, int unitStar, Att unitAtt) {
        UnityEngine.Object prefab;
        switch (unitStar) {
        case 4:
            prefab = m_pUnitEffect_4;
            break;
        case 5:
            prefab = m_pUnitEffect_5;
            break;
        case 6:
            prefab = m_pUnitEffect_6;
            break;
        default:
            return null;
        }
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
        effect.transform.parent = tr;
        effect.transform.localPosition = UnityEngine.Vector3.zero;
        effect.transform.localScale = UnityEngine.Vector3.one;
        EffectColor effectColor = effect.GetComponent<EffectColor>();
        if (effectColor != null) {
            effectColor.change_EffectColor(get_EffectAttColor(unitAtt));
        }
        // lossyScale includes every parent's scale; truncating to whole percent treats scales from
        // 1.00 up to just under 1.01 as unchanged, while 0.999 becomes 99 and triggers a resize to
        // 0.999.
        int scalePercent = (int)(effect.transform.lossyScale.x * 100f);
        if (scalePercent != 100) {
            ParticleSize particleSize = effect.GetComponent<ParticleSize>();
            if (particleSize != null) {
                particleSize.SetSize(effect.transform.lossyScale.x);
            }
        }
        return effect;
    }

    /// <summary>
    /// Gives the tint used by the grade effects, separate from the break limit and reinforce
    /// colors; an attribute outside the five cases logs an error and falls back to white.
    /// </summary>
    public UnityEngine.Color get_EffectAttColor(Att att) {
        switch (att) {
        case Att.FIRE:
            return new UnityEngine.Color(0.564f, 0f, 0f);
        case Att.WATER:
            return new UnityEngine.Color(0f, 0.121f, 0.564f);
        case Att.WOOD:
            return new UnityEngine.Color(0f, 0.564f, 0f);
        case Att.LIGHT:
            return UnityEngine.Color.white;
        case Att.DARK:
            return new UnityEngine.Color(0.564f, 0f, 0.454f);
        default:
            UnityEngine.Debug.LogError("Unknown Att:" + att);
            return UnityEngine.Color.white;
        }
    }

    /// <summary>
    /// Normal and Magic grades get no effect; Rare, Unique and Legend use the item prefabs
    /// preloaded in Start, and an unknown grade logs an error and returns null.
    /// </summary>
    public UnityEngine.GameObject make_ItemGradeEffect(UnityEngine.Transform tr, EquipmentGrade grade) {
        UnityEngine.Object prefab;
        switch (grade) {
        case EquipmentGrade.Normal:
        case EquipmentGrade.Magic:
            return null;
        case EquipmentGrade.Rare:
            prefab = m_pUnitItemEffect_2;
            break;
        case EquipmentGrade.Unique:
            prefab = m_pUnitItemEffect_3;
            break;
        case EquipmentGrade.Legend:
            prefab = m_pUnitItemEffect_4;
            break;
        default:
            UnityEngine.Debug.LogError("Unknown ItemGrade:" + grade);
            return null;
        }
        UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
        effect.transform.parent = tr;
        effect.transform.localPosition = UnityEngine.Vector3.zero;
        effect.transform.localScale = UnityEngine.Vector3.one;
        return effect;
    }

    /// <summary>
    /// Same as the three-argument form with a size factor of 1.
    /// </summary>
    public UnityEngine.GameObject make_UnitStarEffect(UnityEngine.Transform tr, UnitData data) {
        return make_UnitStarEffect(tr, data, 1f);
    }

    /// <summary>
    /// Needs more than 3 stars; the prefab number is stars minus 3, so 4 stars load Shield01 and 6
    /// stars Shield03. The shield sits just above tr's origin, turned 270 degrees about x.
    /// </summary>
    public UnityEngine.GameObject make_UnitStarEffect(UnityEngine.Transform tr, UnitData data, float _size) {
        if (data != null && data.starNum > 3) {
            int starNum = data.starNum;
            string path = "Effect_Obnenix/Unit/Shield0" + (starNum - 3);
            UnityEngine.GameObject effect = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(path)) as UnityEngine.GameObject;
            UnityEngine.Transform effectTr = effect.transform;
            effectTr.parent = tr;
            effectTr.localPosition = new UnityEngine.Vector3(0f, 0.01f, 0f);
            effectTr.localEulerAngles = new UnityEngine.Vector3(270f, 0f, 0f);
            return effect;
        }
        return null;
    }
}
