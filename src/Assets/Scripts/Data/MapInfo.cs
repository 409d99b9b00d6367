/*
 * Scene component for a loaded map. On Awake it switches to alternate light maps under the low
 * graphics option and hands itself to CastleManager.LoadCompleteMap. On Start it adds a box
 * collider built from AIBounds and TotalBounds and, under the same option, destroys the map effect
 * object and turns off its sprite sheets. The light map methods swap indices 0 and 1 with 2 and 3,
 * guarded by a flag so repeated calls do not shift them further.
 */
using UnityEngine;

public class MapInfo : MonoBehaviour
{
	//for AI
	public bool bMapSmoke = true;
	public float Castle_Position_Z;

	public Bounds TotalBounds;
	public Bounds AIBounds;

	public UnitZenPos[] MobZenPos;
	public UnitZenPos[] HeroZenPos;

	private bool m_bLightMapOff	= false;

	private int originalLightMapIndex;

	//for 이펙트 최적화
	public GameObject mapEffectObj = null;
	public SpriteSheet[] spSheetArr = null;

	private void Awake()
	{
		if(UserMain.instance.optionData.LowOption)
		{
			TurnLightMapsOff();
		}

		// This runs in Awake, so CastleManager receives the map before Start has added the ground
		// collider.
		CastleManager.instance.LoadCompleteMap(this);
	}

	// Use this for initialization
	private void Start () 
	{
		#region related to AI		
		BoxCollider _groundCollider = gameObject.AddComponent<BoxCollider>();
		
		float _inverseScaleX = 1f / transform.localScale.x;
		float _inverseScaleY = 1f / transform.localScale.y;
		float _inverseScaleZ = 1f / transform.localScale.z;
		
		// Collider sizes are in local units, so each axis is divided by the scale. X and z use the
		// full width (extents * 2), y uses only the half height, and the whole size is enlarged by
		// 1.3. With extents (10, 2, 5) and scale (1, 0.01, 1) the size is (26, 260, 13).
		_groundCollider.size = new Vector3(AIBounds.extents.x * 2f * _inverseScaleX, AIBounds.extents.y * _inverseScaleY, AIBounds.extents.z * 2f * _inverseScaleZ)* 1.3f;
		
		Vector3 _storedV = TotalBounds.center - transform.position;
		_storedV = new Vector3(_inverseScaleX * _storedV.x, _inverseScaleY * _storedV.y, _inverseScaleZ * _storedV.z);
		
		
		//Normally, the y-scale of mesh-collider is 0.01 for fliping sign.
		//so make it ground a little lower than actual surface
		_storedV.y -= (_groundCollider.size.y * 0.5f);
		
		_storedV = transform.rotation * _storedV;
		_groundCollider.center = _storedV;
		#endregion

		if(UserMain.instance.optionData.LowOption)
		{
			if(mapEffectObj != null)
			{
				Destroy(mapEffectObj);
			}
			if(spSheetArr != null)
			{
				for(int i = 0; i < spSheetArr.Length; ++i)
				{
					if(spSheetArr[i] != null)
					{
						spSheetArr[i].bOn = false;
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
	}

	/// <summary>
	/// 해당 지점이 맵의 위에 있는지 검사 한다.
	/// 던전에사용할것 가로로 넓히거나 초당 1회 호출 정도를 정하라
	/// 로직을작성 하지 못함.
	/// </summary>
	/// <param name="pos">Position.</param>
	public bool positionInMap(Vector3 pos)
	{
		return false;
	}

	public void TurnLightMapOn()
	{
		if(m_bLightMapOff)
		{
			Renderer[] _r = transform.GetComponentsInChildren<Renderer>();
			foreach (Renderer _renderer in _r)
			{
				// originalLightMapIndex only holds the current renderer's index. Renderers with
				// any index other than 2 or 3 keep their index.
				originalLightMapIndex = _renderer.renderer.lightmapIndex;
				if(originalLightMapIndex == 2)
				{
					_renderer.renderer.lightmapIndex = 0;
				}
				if(originalLightMapIndex == 3)
				{
					_renderer.renderer.lightmapIndex = 1;
				}
			}

			m_bLightMapOff	= false;
		}
	}

	public void TurnLightMapsOff()
	{
		if(m_bLightMapOff == false)
		{
			Renderer[] _r = transform.GetComponentsInChildren<Renderer>();
			foreach (Renderer _renderer in _r)
			{
				originalLightMapIndex = _renderer.renderer.lightmapIndex;
				if(originalLightMapIndex == 0)
				{
					_renderer.renderer.lightmapIndex = 2;
				}
				if(originalLightMapIndex == 1)
				{
					_renderer.renderer.lightmapIndex = 3;
				}
			}

			m_bLightMapOff	= true;
		}
	}
}

/// <summary>
/// Serializable so Unity stores the MobZenPos and HeroZenPos arrays and shows them in the
/// inspector; each entry is a center and a size.
/// </summary>
[System.Serializable]
public class UnitZenPos
{
	public Vector3 center;
	public Vector3 size;
}
