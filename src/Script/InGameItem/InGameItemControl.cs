/*
 * Animates one dropped item through a state machine run from Update. set_ItemDropPos throws it
 * along a randomly turned parabola, ordinary items then pulse, and move_UIIcon later flies it to
 * an icon and hands it to InGameItemManager. Gold and boss items also spin about the vertical
 * axis. set_ItemDropPos must run before Update does any work, since Update reads itemData and
 * itemObj.
 */
using UnityEngine;

public class InGameItemControl : MonoBehaviour {
	enum State {
		Init,
	    Drop,
		EndEffect,
		MoveUI,
		End,
		Destroy,
	};
		
	GameObject itemObj;
	GameObject bossEffectObj;
	bool m_bBossItem;
	ItemData m_ItemData;
	public bool bBossItem { get { return m_bBossItem; } }
	public ItemData itemData { get { return m_ItemData; } set { m_ItemData = value; } }
	
	float m_fEndTime;
	public float endTime { get { return m_fEndTime; } set {	m_fEndTime = value; } }
	
	float m_fRunTime;
	public float runTime { get { return m_fRunTime; } set { m_fRunTime = value; } }
	
	Vector3 m_StartPos;
	public Vector3 startPos { get { return m_StartPos; } set { m_StartPos = value; } }
	
	Vector3 m_EndPos;
	public Vector3 endPos { get { return m_EndPos; } set { m_EndPos = value; } }
	
	Vector3 m_AddPos;
	public Vector3 addPos { get { return m_AddPos; } set { m_AddPos = value; } }
	static float goldRotateSpeed = 300f;
	
	/// <summary>
	/// Switching to Destroy first makes Update return before touching itemObj, whose destruction
	/// Unity finishes only at the end of the frame.
	/// </summary>
	public void ItemDestory() {
		set_State(State.Destroy);
		
		if( itemObj != null ) {
			Destroy(itemObj);	
		}
		if( bossEffectObj != null ) {
			Destroy(bossEffectObj);	
		}
		Destroy(gameObject);
	}
	
	void set_State( State _state ) {
		state = _state;	
	}

#region MOVE_UI
	/// <summary>
	/// Holds still for _waitTime seconds, then moves this transform in a straight line to iconPos
	/// over a fixed 0.3 s.
	/// </summary>
	public void move_UIIcon(float _waitTime, Vector3 iconPos ) {
		set_State(State.MoveUI);
		waitTime = _waitTime;
		startPos = this.transform.position;
		movePos = iconPos;
		runTime = 0f;
		endTime = 0.3f;
	}
	
	void update_MoveUI() {
		if( waitTime > 0f ) {
			waitTime -= Time.deltaTime;
			if( waitTime <= 0f ) {
				waitTime = 0f;
			}
		} else {
			runTime += Time.deltaTime;
			// Vector3.Lerp clamps runTime/endTime to 1, so the last frame lands exactly on
			// movePos.
			this.transform.position = Vector3.Lerp( startPos, movePos, runTime/endTime ); 
			if( runTime >= endTime ) {
				InGameItemManager.instance.set_RemoveAndGetItem(this);
				set_State(State.End);
			}
		}
	}
	
#endregion
	/// <summary>
	/// Randomizes the launch height within a quarter of currentPos.y (8 becomes 6 to 10). Landing
	/// distance is an integer 10–24 for boss items or 5–19 otherwise, because int Random.Range
	/// excludes its maximum.
	/// </summary>
	public void set_ItemDropPos(GameObject obj, Vector3 currentPos, Vector3 dropPos, float dropTime, Transform tr, ItemData _itemData, bool _bBossItem ) {
		m_bBossItem = _bBossItem;
		
		currentPos.y = Random.Range(currentPos.y - currentPos.y/4, currentPos.y + currentPos.y/4 );
		if( _bBossItem ) {
			dropPos.x = Random.Range( 10, 25 );	
		} else {
			dropPos.x = Random.Range( 5, 20 );
		}
				
		// The horizontal start moves into addPos so the arc is computed in a local plane starting
		// at x = 0.
		addPos = new Vector3(currentPos.x, 0, currentPos.z);
		currentPos = new Vector3(0, currentPos.y, 0 );
		
		itemData = _itemData;
		
		endTime = dropTime;
		itemObj = obj;
		itemObj.transform.parent = tr;
		itemObj.transform.position = currentPos + addPos;
		itemObj.transform.localScale = new Vector3(3f, 3f, 3f);
		
		startPos = currentPos;
		endPos = dropPos;
		
		y1 = currentPos.y;
		x1 = currentPos.x;
		
		// The arc is y = a(x − m)(x − n), with roots at the landing distance m and at −m/5. a is
		// solved so the curve passes through (0, y1). Example: m = 10, y1 = 8 gives n = −2 and a =
		// 8 / (−20) = −0.4, peaking at x = 4 with y = 14.4.
		m =  dropPos.x;
		n = -dropPos.x/5;
		
		a = y1 / ( (x1 - m) * (x1 - n) );
		
		
		set_State( State.Drop );
		
		rndAngle = Random.Range(0f, 360f);
		rndRotateNum = Random.Range(1, 5);
		
		SoundManager.instance.playFxSound(SoundIndex.in_drop);
	}
	

	float m;
	float n;
	
	float x1;
	float y1;
	float x;
	float y;
	
	float a;
	
	State state = State.Init;
	
	float rndAngle;
	/// <summary>
	/// Static, so every item spins by the turn count drawn for the most recent drop.
	/// </summary>
	static int rndRotateNum;
	
	Quaternion QuatRotatePos;
	Quaternion QuatRotateEffect;
	
	Vector3 movePos;
	Vector3 goldGetPos;
	Vector3 unitGetPos;
	

	float waitTime;
	
	
	Vector3 currentScale;
	Vector3 changeScale;
	
	int effectCurrentCount;
	float effectMinScale;
	float effectSliceTime;
	int effectTotalCount = 15;
	float effectMaxScale = 4f;
	float effectOriScale = 3f;
	float effectTotalTime = 1f;
	
	void Start() {
	}
	
	bool bMakeBossEffect = false;
	void Update () {
		if( state == State.Destroy ) {
			return;
		} else {
			if( itemData.itemType == ItemType.Gold || bBossItem ) {
				if( state == State.EndEffect && bMakeBossEffect == false ) {
					bMakeBossEffect = true;
				}
				
				itemObj.transform.Rotate( new Vector3(0f, Time.deltaTime * goldRotateSpeed, 0f) );
			}
		}

		if( state == State.Drop ) {
			QuatRotatePos = Quaternion.AngleAxis(rndAngle,Vector3.up);
			runTime += Time.deltaTime;
			
			x = Mathf.Lerp(0, endPos.x, runTime/endTime);
			y = a * (x - m) * (x - n);
			
			// The arc point is turned by rndAngle about the vertical and offset by addPos.
			// Meanwhile the model rolls rndRotateNum full turns about its forward axis.
			float angle = Mathf.Lerp(0, rndRotateNum * 360, runTime/endTime);
			
			if( itemData.itemType == ItemType.Gold ) {
				QuatRotateEffect = Quaternion.AngleAxis(angle, Vector3.forward);
			} else {
				QuatRotateEffect = Quaternion.AngleAxis(angle, Vector3.forward);
			}

			float itemHeight = 0f;
			if( bBossItem == true ) {
				itemHeight = 4.7f;
			} else if(itemData.itemType == ItemType.Gold) {
				itemHeight = 1.85f;
			} else {
				itemHeight = 2.3f;
			}
			
			movePos = new Vector3(x, y + itemHeight, 0f);
			
			itemObj.transform.position = QuatRotatePos * movePos + addPos;
			itemObj.transform.rotation = QuatRotateEffect;
						
			if( runTime > endTime ) {
				set_State(State.EndEffect);
				runTime = 0;
				// Each pulse slice lasts 1/15 s, and the stretch target drops by (4 − 3)/15 ≈
				// 0.067 per slice.
				effectSliceTime = effectTotalTime/effectTotalCount;
				
				effectMinScale = (effectMaxScale - effectOriScale)/effectTotalCount;
				
				currentScale = new Vector3(effectOriScale, effectOriScale, effectOriScale);
			}
		} else if(state == State.EndEffect ) {
			
			// Gold and boss items skip the pulse and stay in EndEffect until move_UIIcon or
			// ItemDestory changes the state.
			if( itemData.itemType != ItemType.Gold && bBossItem == false ) {
				if( effectCurrentCount < effectTotalCount ) {
					runTime += Time.deltaTime;
					// Even slices stretch x and relax y, odd slices the reverse. The target decays
					// from 4 to about 3.07 by slice 14.
					if( effectCurrentCount %2 == 0 ) {
						currentScale.x = Mathf.Lerp(currentScale.x, effectMaxScale - (effectMinScale * effectCurrentCount), runTime/ effectSliceTime);
						currentScale.y = Mathf.Lerp(currentScale.y, effectOriScale, runTime/ effectSliceTime);	
					} else {
						currentScale.x = Mathf.Lerp(currentScale.x, effectOriScale, runTime/ effectSliceTime);
						currentScale.y = Mathf.Lerp(currentScale.y, effectMaxScale - (effectMinScale * effectCurrentCount), runTime/ effectSliceTime );	
					}
									
					itemObj.transform.localScale = currentScale;
					
					if( runTime >= effectSliceTime ) {
						runTime = 0;
						effectCurrentCount++;
					}
				} else {
					set_State(State.End);
					runTime = 0f;
					// Snaps back to exactly 3 so the partial lerps leave no leftover scale.
					itemObj.transform.localScale = new Vector3( effectOriScale, effectOriScale, effectOriScale );
				}
			}
		} else if( state == State.MoveUI ) {
			update_MoveUI();
		}
	}
}
