/*
 * Holds one pooled copy of a unit. Its asset loads by asset ID, and the copy is created shrunk and
 * hidden. The isUse flag then shows or hides it as the pool hands it out or takes it back.
 */
using UnityEngine;

public class UnitPoolData
{
	public GameObject obj;
	public int tableID;
	public int assetID;
	public bool m_bHaveHero;
	
	private bool m_bUse = false;
	public UnitPoolData(int _id)
	{
		tableID = _id;
		assetID = TableDataManager.instance.get_UnitTableData(_id).assetID;
		
		m_bUse	= false;
	}
	
	public void loadUnitAsset()
	{
		AssetManager.instance.LoadUnit(assetID.ToString(), new loadCompleteDel(battleUnitAssetLoadComDel));
	}
	
	private void battleUnitAssetLoadComDel(string name)
	{
		obj = Object.Instantiate(AssetManager.instance.getAssetPrefab(name), Vector3.zero, Quaternion.identity) as GameObject;
		Vector3 vec			= obj.transform.localScale;
		// Shrinks the prefab scale to 90 percent, so a scale of 1 becomes 0.9.
		vec					*= 0.9f;
		obj.transform.localScale = vec;
		// Notifies the pool before hiding, so it can reparent and count the load.
		UnitPoolManager.instance.battleUnitAssetLoadComDel(obj.transform);
		obj.SetActive(false);
	}
	
	public bool isUse
	{
		set 
		{ 
			m_bUse = value;
			// Before the load callback runs, obj is null and only the flag changes.
			if(obj != null)
				obj.SetActive(m_bUse);
		} 
		get { return m_bUse; }
	}
}
