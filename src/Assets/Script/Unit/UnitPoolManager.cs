/*
 * Keeps a pool of unit objects keyed by table ID. IDs are collected with makePool, and duplicates
 * are dropped. loadUnitAsset then creates one UnitPoolData per ID, and each
 * battleUnitAssetLoadComDel call reparents a unit and counts toward loadComplete. getUnit hands
 * out a free entry, releaseUnit returns it, and releasePool destroys every object and releases its
 * asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPoolManager : MonoBehaviour
{
	#region [ variable ]
	public List<UnitPoolData> unitList = new List<UnitPoolData>();
	private List<int> unitTableIDList = new List<int>();

	private static UnitPoolManager pool = null;
	public static UnitPoolManager instance
	{
		get
		{ 
			// The scene object is looked up lazily on first access; instance stays null if none
			// exists.
			if(pool == null)
			{
				UnitPoolManager tmp = FindObjectOfType(typeof(UnitPoolManager)) as UnitPoolManager;
				UnitPoolManager.pool = tmp;
			}
			return UnitPoolManager.pool;
		}
	}

	public void OnApplicationQuit()
	{
		// Clearing on quit stops instance from returning the destroyed object.
		UnitPoolManager.pool = null;
	}

	#endregion
	private int assetLoadCnt;

	private bool m_bLoadComplete;

	private Transform m_Trans;
	public void Awake()
	{
		m_Trans			= transform;
	}

	public void init_UnitAsset()
	{
		assetLoadCnt	= 0;
		m_bLoadComplete	= false;
		// Reinitialising while entries are still pooled releases them first, so loading restarts
		// from empty lists.
		if(unitList.Count > 0)
			releasePool();
	}

	public bool loadComplete
	{
		get { return m_bLoadComplete; }
	}
	
	public void makePool(int unitTableID)
	{
		add_BattleUnit(unitTableID);
	}

	public void loadUnitAsset()
	{
		if(TextData.debug) Debug.Log("unitTableIDList.Count:" + unitTableIDList.Count);
		foreach( int tableID in unitTableIDList )
		{
			UnitPoolData data		= new UnitPoolData(tableID);
			unitList.Add(data);
			data.loadUnitAsset();
		}
	}

	public void battleUnitAssetLoadComDel(Transform unitTrans)
	{
		unitTrans.parent		= m_Trans;
		assetLoadCnt ++;
		// Completion compares against the distinct ID count; for example, three IDs need three
		// callbacks.
		if( assetLoadCnt >= unitTableIDList.Count )
		{
			m_bLoadComplete	= true;
		}
	}

	private void add_BattleUnit(int unitTableID)
	{
		if( !unitTableIDList.Contains(unitTableID) )
		{
			unitTableIDList.Add(unitTableID);
		}
	}

	public void releasePool()
	{
		for( int i=0; i<unitList.Count; i++ )
		{
			Destroy(unitList[i].obj);
		}
		foreach( UnitPoolData data in unitList )
		{
			AssetManager.instance.ReleaseAsset(data.assetID.ToString());
		}

		unitList.Clear();
		unitTableIDList.Clear();
	}

	public GameObject getUnit(int nTableID)
	{
		for( int i=0; i<unitList.Count; i++ )
		{
			if(unitList[i].tableID == nTableID && !unitList[i].isUse)
			{
				unitList[i].isUse	= true;
				return unitList[i].obj;
			}
		}
		
		// With no free entry for this ID, the pool grows by one entry that is already marked in
		// use, instead of failing.
		UnitPoolData data	= new UnitPoolData(nTableID);
		unitList.Add(data);
		data.loadUnitAsset();
		data.isUse			= true;
		return data.obj;
	}

	public void releaseUnit(GameObject obj)
	{
		for( int i=0; i<unitList.Count; i++ )
		{
			// Only an in-use entry matches, so releasing the same object twice does nothing the
			// second time.
			if(unitList[i].obj == obj && unitList[i].isUse)
			{
				obj.transform.parent	= m_Trans;
				unitList[i].isUse		= false;
				break;
			}
		}
	}

	public int GetLoadCount()
	{
		return assetLoadCnt;
	}
}
