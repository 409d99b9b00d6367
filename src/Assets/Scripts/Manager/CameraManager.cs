/*
 * Drives the main battle camera through a FollowTrackingCamera component on it. Each frame Update
 * reads touch input while the camera is unlocked and the camera option is off. One finger pans,
 * two fingers pinch-zoom, and touches that start over GUI colliders are ignored.
 * setMainCameraState locks or unlocks this input for skill and foreground shots and records the
 * state. It also handles raycast picking of units and ground, and moving the camera to a boss for
 * its spawn effect and back again.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	#region Inspector 정보

	//Main 카메라 
	public Camera mainCamera;

	//Gui 카메라
	public Camera GUICamera;

	public WorldMapFollowTrackingCamera WorldMapCamera;
	
	#endregion

	#region private 변수
	//FollowTrackingCamera 
	private FollowTrackingCamera followTackingCamera  =  null;

	//카메라 제어 Lock
	private bool m_bLock        =  false;
	//드래그 강제 적용 
	private bool m_bZoomMouse   = false;
	//터치 마우스 눌렀는지 확인
	private bool m_bInputMouse  = false;
	private Vector3 touchBeganPos;
	private Vector3 touchMovePos;

	#endregion

	private static CameraManager cameraMain = null;
	public static CameraManager instance 
	{
		get 
		{
			if (cameraMain == null)
			{
				// Located in the scene on first access; stays null if no CameraManager exists.
				CameraManager manager = FindObjectOfType(typeof(CameraManager)) as CameraManager;
				cameraMain = manager;
			}
			return cameraMain;
		}
	}
	
	public void OnApplicationQuit()
	{
		cameraMain = null;
	}
	
	private void Awake()
	{
		// mainCamera must be assigned in the Inspector and carry a FollowTrackingCamera, because
		// every camera movement goes through it.
		followTackingCamera = mainCamera.gameObject.GetComponent<FollowTrackingCamera>();

		m_mainCameraTrans       = mainCamera.transform;
	}


	private void Update()
	{
		if(!m_bLock && !UserMain.instance.optionData.CameraOption)
		{
			deviceCamera();
		}
	}
	
	private MainCameraState mainCameraSta;
	public MainCameraState mainCameraState
	{
		get {  return mainCameraSta;  }
	}
	public void setMainCameraState(MainCameraState _sta)
	{
		switch (_sta)
		{
		case MainCameraState.None:
			setLock(false);
			break;
		case MainCameraState.UnitSkillRun:
			{
				// Unit skills lock manual control only when the skill camera option is on, but the
				// state is recorded either way.
				if (UserMain.instance.optionData.SkillCameraOption)
				{
					setLock(true);
				}
			}
			break;
		case MainCameraState.MainCharSkillRun:
			{
				setLock(true);
				followTackingCamera.set_MoveForeGround(_sta);
			}
			break;
		case MainCameraState.ShowForeGround:
			{
				setLock(true);
				followTackingCamera.set_MoveForeGround(_sta);
			}
			break;
		}

		mainCameraSta = _sta;
	}

	public void MouseEventUpdate()
	{
		if(m_bInputMouse)
		{
			// Screen X and Y are mapped to world X and Z, with the camera's height as Y, so the
			// difference between frames is a ground-plane pan.
			touchMovePos = new Vector3(Input.mousePosition.x , m_mainCameraTrans.position.y  , Input.mousePosition.y);
			// The drag is inverted and scaled by 0.3, so the view follows the finger.
			followTackingCamera.setMove(( touchBeganPos - touchMovePos )*0.3f);
			touchBeganPos = touchMovePos;
		}
	}

	//카메라 줌 관련 정보 
	//http://docs.unity3d.com/Documentation/ScriptReference/Input-mousePosition.html
	private void deviceCamera()
	{	
		//배틀 중 아니면 카메라 조종 불가
		if(BattleManager.instance.battleState != BattleState.Battle)
			return;
		
		switch (Input.touchCount)
		{
		case 0: 
			{
				m_bZoomMouse = false;
			}break;

		case 1:
			{
				if(!m_bZoomMouse)
				{
					if ( Input.touches[0].phase == TouchPhase.Began)
					{
						// A touch that starts on a GUI collider does not begin a pan.
						if(!instance.checkUIEvent(Input.mousePosition))
						{
							check_CameraTarget();
							initMoveCarmera(); 
						}
					}
					else if (m_bInputMouse && Input.touches[0].phase == TouchPhase.Moved) 
					{ 
						followTackingCamera.setMove(Input.touches[0].deltaPosition*-0.2f); 
					}
					else if ( Input.touches[0].phase == TouchPhase.Ended )
					{
						m_bInputMouse = false;
					}
				}
			}break;

		case 2:
			{
				m_bZoomMouse = true;

				Touch touch0 = Input.GetTouch(0);
				Touch touch1 = Input.GetTouch(1);
				Vector2 touchDist = touch0.position - touch1.position;
				// DeltaDist is the gap between the fingers in the previous frame.
				Vector2 DeltaDist = touch0.position - touch0.deltaPosition - (touch1.position - touch1.deltaPosition);
				
				// Spreading the fingers makes this negative, e.g. a gap going from 100 to 120
				// gives (100 - 120) * 0.1 = -2.
				float moveSpeed = (DeltaDist.magnitude - touchDist.magnitude) * 0.1f;
				setZoomCamera(moveSpeed);	
			}break;
			 

		}
	}


	private void setZoomCamera(float delta )
	{
		followTackingCamera.setZoom(delta);
	}

	public void SetShakeCameara()
	{
		followTackingCamera.SetShakeCameara();
	}

	private void check_CameraTarget()
	{
	}

	private void initMoveCarmera()
	{
		m_bInputMouse   = true;
		touchBeganPos = new Vector3(Input.mousePosition.x ,  m_mainCameraTrans.position.y , Input.mousePosition.y);
		touchMovePos  = touchBeganPos;

	}

	//카메라 움직임 제어 
	public void setLock(bool bLock)
	{
		m_bLock     = bLock;
		m_bInputMouse = false;
	}

	public void initBattle()
	{
		//카메라 시야각 초기화 
		followTackingCamera.initMoveCamera();
	}

	public void showForeGround()
	{
		setMainCameraState(MainCameraState.ShowForeGround);
	}

	public void setSkillHero(Transform _transform, SkillAttackData pData)
	{
		// Requests are ignored while the foreground view is shown, so they do not override it.
		if(mainCameraState != MainCameraState.ShowForeGround)
		{
			setMainCameraState(MainCameraState.UnitSkillRun);
			followTackingCamera.setTarget(_transform , pData);
		}
	}

	public void endHeroSkillMove()
	{
		setMainCameraState(MainCameraState.None);
	}

	public void showMainCharSkill()
	{
		setMainCameraState(MainCameraState.MainCharSkillRun);
	}


	public bool checkUIEvent(Vector3 position)
	{
		Ray ray = GUICamera.ScreenPointToRay(position);	
		RaycastHit hit;
		
		// Any collider seen by the GUI camera counts as a UI hit.
		if (Physics.Raycast(ray,out hit) && hit.transform)
		{
			return true;
		}
		return false;
	}


	private Transform m_mainCameraTrans = null;
	public Quaternion mainCameraRot
	{ get { return m_mainCameraTrans.rotation;}	}

	public Vector3 mainCameraPos
	{ get {return m_mainCameraTrans.position;}	}

	//터치한 유닛의 오브젝트 검출
	public GameObject check_TouchUnit()
	{
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		// Only objects within 3000 units that are tagged as a hero or a monster are returned.
		if ( Physics.Raycast (ray,out hit,3000f)) 
		{
			if ( hit.transform.gameObject.CompareTag (TextData.HERO) 
			    || hit.transform.gameObject.CompareTag (TextData.MONSTER))
			{
				return hit.transform.gameObject;
			}
		}

		return null;
	}

	//터치한 자리 정보 확인 
	public Vector3 getTouchPos()
	{
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if ( Physics.Raycast (ray,out hit)) 
		{
			return hit.point; 
		}
		
		// A miss returns the origin, which cannot be told apart from a real hit at (0,0,0).
		return Vector3.zero;
	}





	//보스가 등장할때 잠시 카메라 옴직임을 정지 시키고 특정 위치로 이동 시킨다.
	public void showBossSpwanEffect(bool bShow)
	{
		if (bShow)
		{
			followTackingCamera.pauseMoveCamera(true);
		}
		else
		{
			followTackingCamera.pauseMoveCamera(false);
			// The camera is parented back to this manager and given the local pose saved by
			// moveMainCameraBossSpwanPos, so that method must have run first.
			m_mainCameraTrans.parent        =  this.transform;
			m_mainCameraTrans.localPosition = m_mainCameraPos;
			m_mainCameraTrans.localRotation = m_mainCameraRot;
		}
	
	}

	private Vector3 m_mainCameraBossPos   = new Vector3(0, 1.0f, 4.0f);
	/// <summary>
	/// Yaw 180 turns the camera back toward the boss from 4 units in front of it, pitched down 18
	/// degrees.
	/// </summary>
	private Quaternion m_mainCameraBossRot = Quaternion.Euler(new Vector3(18 , 180 , 0 ));
	private Vector3 m_mainCameraPos;
	private Quaternion m_mainCameraRot;
	public void moveMainCameraBossSpwanPos(Transform m_parentTrans)
	{
		// Saves the current local pose before reparenting so that showBossSpwanEffect(false) can
		// restore it.
		m_mainCameraPos       = m_mainCameraTrans.localPosition;
		m_mainCameraRot      = m_mainCameraTrans.localRotation;
		m_mainCameraTrans.parent        = m_parentTrans;
		m_mainCameraTrans.localPosition = m_mainCameraBossPos;
		m_mainCameraTrans.localRotation = m_mainCameraBossRot;
	}

}
