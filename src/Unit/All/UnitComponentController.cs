/*
 * Drives a unit's Unity legacy Animation. init caches every clip length by clip name and fills
 * default playback speeds per AniState. set_Animation maps a state to a clip name through
 * TextData, cross-fades to it, applies the stored or given speed and picks once or ping-pong
 * wrapping. Update moves one-shot states on to IDLE or DESTROY when their clip ends or a time cap
 * passes. AttackComponent times a normal attack: it waits for its delay, fires an optional ready
 * effect, then triggers the unit's normal-attack skill at the configured frame.
 */
using UnityEngine;

public class AnimationComponent : ComponentBase{

	protected Animation ani;
	AniState m_AniState;
	System.Collections.Generic.Dictionary<string, float> m_AniPlayTimeDic;
	protected System.Collections.Generic.Dictionary<AniState, float> m_AniPlaySpeedDic;
	
	protected float aniPlayTime;
	/// <summary>
	/// Static, so all AnimationComponent instances share it and it holds the clip name most
	/// recently started by any of them.
	/// </summary>
	protected static string aniName;					//애니메이션 실행 프레임용

	float m_nPauseAniSpeed;
	string m_PauseAniName;

	public AnimationComponent(ComponentController _con):base(_con){
		
		this.aniPlayTime = 0.0f;
		m_AniState = AniState.None;
		m_AniPlayTimeDic = new System.Collections.Generic.Dictionary<string, float>();
		m_AniPlaySpeedDic = new System.Collections.Generic.Dictionary<AniState, float>();
	}

	public AniState aniState
	{ 
		get{return m_AniState;}
		set{ m_AniState = value;}
	}

	public override void init()
	{
        GameObject obj = controller.get_Obj();
		// The unit object or one of its children must carry an Animation component, because the
		// loop below and later calls use ani without a check.
		this.ani = obj.GetComponentInChildren<Animation> ();
		
		foreach(AnimationState s in ani) 
		{
			// Dictionary.Add throws on a repeated key, so two clips with the same name on one unit
			// make init fail.
			m_AniPlayTimeDic.Add (s.clip.name, s.length);
		}

		// Every state index from 0 to 16 gets a default speed of 1.0. RUN is then set to 1.5 when
		// the loop reaches index 2.
		for (int i = 0; i < 17; i++) 
		{
			m_AniPlaySpeedDic[(AniState)i] =1.0f;
			if(i == 2)
			{
				m_AniPlaySpeedDic[AniState.RUN] = 1.5f;
			}
		}

		this.comType = ComponentType.AniComponent;
	}

	
	#region Destory
	public override void destroy ()
	{
	}
	#endregion
	
	
	#region init 시 배틀시 사용되는 애니메이션들
	public bool isExistAni(string name)
	{
		return m_AniPlayTimeDic.ContainsKey (name);
	}
	
	public float get_AniPlayCnt()
	{
		return aniPlayTime;
	}
	
	public float get_AniPlayTime(AniState aniState)
	{
		if (!isExistAni (get_AniName (aniState))) {
			Debug.LogError ("Not FoundAni :" + aniState);
			return 0.0f;
		}
		return m_AniPlayTimeDic [get_AniName (aniState)];
	}
	
	public void set_AniSpeed(AniState aniState, float speed)
	{
		
		// The speed is stored before the checks. It still applies to later set_Animation calls
		// even if the clip can't be updated now.
		m_AniPlaySpeedDic[aniState] = speed;
		if(ani == null) {
			Debug.LogError(controller.get_Obj().name +" Ani NULL ");
			return;
		}
		if(ani.GetClip(get_AniName(aniState))== null) {
			Debug.LogError(controller.get_Obj().name +" :"+ get_AniName(aniState) +" Ani Clip NULL");
			return;
		}
		ani[get_AniName(aniState)].speed = speed;
	}
	#endregion
	
	
	
	#region Ani Frame Controll
	public override void Update()
	{
		// Counts time since the last set_Animation call, which resets it to zero. The SPAWN and
		// DIE time caps below use it.
		this.aniPlayTime += Time.deltaTime;
		switch (this.aniState) {
		case AniState.SPAWN:
		{
			// SPAWN returns to IDLE when its clip stops, or after 4 seconds even if it is still
			// playing.
			if(ani.isPlaying == false)
			{
				set_Animation(AniState.IDLE);
			}
			else if(aniPlayTime > 4.0f)
			{
				set_Animation(AniState.IDLE);
			}
			
		}break;
		case AniState.HIT:
		case AniState.ATTACK:
		case AniState.SKILL:
		{
			if(ani.isPlaying == false)
			{
				set_Animation(AniState.IDLE);
			}
		}break;
		case AniState.DIE:
		{
			if(ani.isPlaying == false)
			{
				// DIE moves to DESTROY when the clip ends or after 3 seconds, whichever comes
				// first.
				set_Animation(AniState.DESTROY);
			}
			else if(aniPlayTime > 3.0f)
			{
				set_Animation(AniState.DESTROY);
			}
		}break;
			
		}
		
	}
	#endregion
	
	
	#region Get
	public override AniState get_AniState ()
	{
		return m_AniState;
	}
	public float get_AniSpeed (AniState _aniState)
	{
		return m_AniPlaySpeedDic[_aniState];
	}
	#endregion
	
	#region Set
	public bool set_ViewAnimation(AniState state)
	{

		if (aniState != state) 
		{
			// The speed argument is 1, so the clip plays at normal speed rather than the stored
			// per-state speed. The method reports true even when the state was already active.
			this.set_Animation(state, 1);
		}
		return true;

	}
	public virtual bool set_Animation(AniState state, float aniSpeed = 0)
	{
		// A repeated request for the current state is rejected, except HIT, which restarts so each
		// new hit replays from the start.
		if (state != AniState.HIT && aniState == state) {
			return false;
		}

		// DESTROY has no clip: only the state changes, and the false result tells callers nothing
		// was played.
		if(state == AniState.DESTROY) 
		{
			aniState = state;
			return false;
		}
		if (!isExistAni (get_AniName (state))) 
		{
			Debug.LogWarning(state + "isExistAni == false " + get_AniName (state));
			return false;
		}

		aniState = state;


		// Once is the default so one-shot states stop and Update can detect the end through
		// isPlaying. Looping states switch to PingPong below.
		ani.wrapMode = WrapMode.Once;

		aniPlayTime = 0.0f;
		aniName = get_AniName (aniState);
		
		ani.CrossFade (aniName);
		// An aniSpeed of 0 means use the stored speed, so RUN with no argument plays at 1.5 while
		// passing 2 plays at 2.
		ani [get_AniName (aniState)].speed = aniSpeed == 0 ? m_AniPlaySpeedDic [aniState] : aniSpeed;
	
		switch (state) 
		{
			
		case AniState.REVIVAL:
		{
			ani.wrapMode = WrapMode.PingPong;
		}break;
		case AniState.IDLE:
			ani.wrapMode = WrapMode.PingPong;
			break;
		case AniState.RUN:
			ani.wrapMode = WrapMode.PingPong;
			break;
		case AniState.SPAWN:
			break;
		case AniState.WAITATTACK:
			ani.wrapMode = WrapMode.PingPong;
			break;
			
		case AniState.ATTACK:
			break;
		case AniState.SKILL:
			break;
		case AniState.DIE:
			break;
		case AniState.HIT:
			break;
		case AniState.STUN:
		{			
			ani.wrapMode = WrapMode.PingPong;
		}break;
		case AniState.WIN:
		{
			ani.wrapMode = WrapMode.PingPong;
		}break;
			
		default:
			Debug.LogError ("Unknow set_Animation(AniState state):" + state);
			break;
		}

		return true;
	}

	public void set_Animation(AniState state, AniState nextState)
	{
		// The fallback also plays when the first state is rejected because it is already active or
		// its clip is missing.
		if (!set_Animation (state))
			set_Animation (nextState);

	}
	
	public string get_AniName(AniState state)
	{
		// AniState values are used as indexes into TextData's name table, so the enum order must
		// match that table.
		return TextData.Unit_AniName[(int)state];
	}

	public void pauseAni(bool bPause)
	{
		if (ani == null) {
			Debug.LogError(controller.get_Obj().name + " ani == null");
			return;
		}
		if(bPause)
		{
			// The name is cleared first, so a pause with no valid state makes the next resume log
			// a warning instead of restoring an old clip.
			m_PauseAniName = null;
			if (aniState == AniState.None || aniState == AniState.End) {
				Debug.LogWarning (controller.get_Obj().name + "aniState " + aniState);
				return;
			}
			this.m_nPauseAniSpeed = ani[get_AniName(aniState)].speed;
			this.m_PauseAniName = get_AniName(aniState);
			ani[m_PauseAniName].speed = 0f;
		}
		else
		{
			if(string.IsNullOrEmpty(m_PauseAniName) == true)
			{
				Debug.LogWarning("m_PauseAniName IsNullOrEmpty");
				return;
			}
			
			ani[m_PauseAniName].speed = m_nPauseAniSpeed;	
		}
	}
	#endregion


		

}

/// <summary>
/// Lifecycle: check_AvailableAttack must be true (Wait state and full delay), then set_Attack
/// enters Attacking. Update fires the ready effect and then the skill once their frame times pass.
/// reset_Attack returns to Wait and reset_AttackDelay restarts the cooldown. Until set_AttackSpeed
/// runs, both frame times are 0, so both fire on the first Attacking update.
/// </summary>
public class AttackComponent : ComponentBase
{
    GameObject m_Owner;
    UnitTableData m_UnitDataTable;
    //연계스킬 데이터
    NormalAttackData normalAtkData;
	/// <summary>
	/// 유닛 현재 기본 공격 딜레이 
	/// </summary>
	private float m_AttackDelay;
	public float AttackDelay{
		set{m_AttackDelay = value;}
		get{return m_AttackDelay;}
	}
	int attackID;


    //AttackComponent 사이클 스테이터스
    enum State
    {
        Wait,
        Attacking
    }
    State state;
    //딜레이 시간
    float AttackDelayTime;
    //공격 프레임 상의 시간
    float AttackFrameTime;
    float attackAniSpeed = 1.0f;
    float makeAttackEffectTime;
    float makeReadyEffectTime;

    bool bUseAttackEffect;
    bool bUseReadyEffect;

    public AttackComponent(ComponentController con) : base (con) { }

    /// <summary>
    /// 어택컴퍼넌트 생성 시 사용
    /// </summary>
	public override void init()
	{
        
        m_Owner = controller.get_Obj();
        //연계스킬 데이터
        normalAtkData = m_Owner.GetComponent<NormalAttackData>();


		this.m_UnitDataTable = controller.get_UnitTable();
		this.AttackDelay = controller.get_UnitData (UnitDataType.AttackSpeed);
		this.attackID = m_UnitDataTable.normalAttackIndex;
		
        AttackDelayTime = 0.0f;
        AttackFrameTime = 0.0f;
        state = State.Wait;

		this.bUseAttackEffect = false;
		this.bUseReadyEffect = false;
		this.comType = ComponentType.AttackComponent;
		controller.set_AttackDelay(AttackDelay);
	}

	public void set_AttackSpeed(float _aniSpeed, float _delay)
	{
		// Elapsed times are scaled by 1/speed and frame counts are converted at 0.0333 per frame.
		// Example: speed 2 gives 0.5, and attackFrame 15 then fires at 15 × 0.0333 × 0.5 ≈ 0.25 of
		// deltaTime-accumulated time.
		float tempSpeed = (1.0f / _aniSpeed);

		this.attackAniSpeed = _aniSpeed;
		this.AttackDelay = _delay;
		this.AttackFrameTime	*=	tempSpeed;
		this.AttackDelayTime	*=	tempSpeed;

		this.makeAttackEffectTime = normalAtkData.attackFrame*0.0333f*tempSpeed;
		this.makeReadyEffectTime = normalAtkData.readyEffectFrame*0.0333f*tempSpeed;
	}


    //컴퍼넌트가 더이상 쓸모없을 때 호출
	public override void destroy()
	{
	}

	public void reset_AttackDelay() {
		AttackDelayTime = 0.0f;
	}
    public void reset_Attack()
    {
		// Resetting also removes any SPA component that set_Attack added for this attack.
		controller.remove_ComponentInGame(ComponentType.SPAComponent); 
        state = State.Wait;
        AttackFrameTime = 0.0f;

		bUseAttackEffect = false;
		bUseReadyEffect = false;
    }

    //실제 업데이트 함수
    public override void Update()
    {
        switch (state)
        {
            case State.Attacking:
			{
			
                AttackFrameTime += Time.deltaTime;

				if(!bUseReadyEffect)
				{
					if(check_ReadyEffectFrame(AttackFrameTime))
					{
						switch(normalAtkData.readyEffectType)
						{
							case ReadyEffectType.BipadChildren:
							EffectManager.instance.addOneShotEffect (TextData.ReadyEffectPath (normalAtkData.readyEffectName),
								normalAtkData.readyEffectPos, Vector3.zero);
							break;
							case ReadyEffectType.StaticObj:
							EffectManager.instance.addOneShotEffect (TextData.ReadyEffectPath (normalAtkData.readyEffectName),
								normalAtkData.readyEffectPos, Vector3.zero);
							break;
						}
						bUseReadyEffect = true;
					}
				}
				if (!bUseAttackEffect) 
				{
					if(check_AttackFrame(AttackFrameTime)) 
					{
						controller.use_Skill(attackID);
						bUseAttackEffect = true;
					}
				}
				break;
			}
            case State.Wait:
                break;
            default:
                break;
        }

		// The cooldown keeps counting in every state and stops once it reaches AttackDelay. Only
		// reset_AttackDelay restarts it.
		if (AttackDelayTime < AttackDelay) 
		{
			AttackDelayTime += Time.deltaTime;
		}
    }

    /// <summary>
    /// 연계스킬 데이터
    /// </summary>
    public NormalAttackData get_NormalAttackData()
    {
        return normalAtkData;
    }

    public void set_Attack()
    {
        //연계스킬 데이터
        if(normalAtkData.spaType != SPAType.None)
		{
			// The SPA component receives the current animation speed, so it runs at the same pace
			// as the attack.
			controller.add_ComponentInGame(new SPAComponent(normalAtkData,controller ,attackAniSpeed));
		}

        state = State.Attacking;
		if (controller.get_TeamType() == TeamType.Hero && controller.get_UnitTable().isAtkAni) {
			SoundManager.instance.playUnitFxSound(controller.get_UnitTable().normalAtkSnd, 0.6f);

		}
    }
	
	public override bool check_AvailableAttack(){
		// An attack already in progress blocks a new one until reset_Attack puts the component
		// back in Wait.
		if (state != State.Wait)
			return false;
		
		return check_AttackDelayTime ();
	}
		
	private bool check_AttackFrame(float AttackFrameTime)
	{
        return makeAttackEffectTime <= AttackFrameTime;
	}

	private bool check_ReadyEffectFrame(float AttackFrameTime)
	{
		return makeReadyEffectTime <= AttackFrameTime;
	}
	
	private bool check_AttackDelayTime()
	{
		return AttackDelayTime >= AttackDelay;
	}
}
