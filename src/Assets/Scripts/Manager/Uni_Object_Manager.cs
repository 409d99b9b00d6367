/*
 * Pools unit GameObjects by table ID behind a lazily created singleton. LoadUnitObject reuses a
 * queued object for the unit's table ID or builds a new one. SaveUnitOBject deactivates an object
 * and parks it under the manager for reuse. AllCreal destroys every queued object and empties the
 * pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UniObjManager : MonoBehaviour
{
	public static UniObjManager m_instance = null;
	
	private Dictionary<int, Queue<GameObject>> ListData = new Dictionary<int, Queue<GameObject>>();
	
	public static UniObjManager instance
	{
		get
		{
			// The first access creates a new GameObject carrying this component, so no instance
			// has to be placed in a scene beforehand.
			if(m_instance == null)
			{
				GameObject singleton = new GameObject();
				singleton.name = "UnitObjLoadManager";
				singleton.AddComponent<UniObjManager>();
				
				m_instance = singleton.GetComponent<UniObjManager>();
			}
			
			return m_instance;
		}
	}
	
	public GameObject LoadUnitObject(UnitData _data, Transform _parent)
	{
		int tableID = _data.tableID;
		GameObject retObj = null;
		
		if(!ListData.ContainsKey(tableID))
		{
			retObj = CreateObject(_data, _parent);
		}
		else if(ListData[tableID].Count > 0)
		{
			retObj = ListData[tableID].Dequeue();
			retObj.SetActive(true);
			
			Transform tf = retObj.transform;
			
			// A reused object keeps its earlier local scale and rotation; only the parent, the
			// local position and the active state are reset.
			tf.parent = _parent;
			tf.localPosition = Vector3.zero;
		}
		else
		{
			retObj = CreateObject(_data, _parent);
		}
		
		return retObj;
	}
	
	public void SaveUnitOBject(int _tableID, GameObject _obj)
	{
		if(!ListData.ContainsKey(_tableID))
		{
			ListData[_tableID] = new Queue<GameObject>();
		}
		
		ListData[_tableID].Enqueue(_obj);
		_obj.transform.parent = transform;
		_obj.SetActive(false);
	}
	
	public GameObject CreateObject(UnitData _data, Transform _parent)
	{
		return CreateObject(_data, _parent, true);
	}

	public GameObject CreateObject(UnitData _data, Transform _parent, bool _eff)
	{
		GameObject retObj = new GameObject();
		Transform tf = retObj.transform;
		
		tf.parent = _parent;
		tf.localScale = Vector3.one;
		tf.localPosition = Vector3.zero;

		new UnitLoadSetClass(_data, tf, _eff);
		
		int index = LayerMask.NameToLayer("UnitList");
		tf.gameObject.layer = index;
		DefineClass.ChangeLayersRecursively(tf, index);
		
		return retObj;
	}
	
	public void AllCreal()
	{
		foreach(KeyValuePair<int, Queue<GameObject>> pair in ListData)
		{
			Queue<GameObject> tmpQue = pair.Value;
			
			while(tmpQue.Count > 0)
			{
				GameObject temp = tmpQue.Dequeue();
				if(temp != null){
					Destroy(temp);
				}
				
				// This runs once per dequeued object, so a queue of three releases the same key
				// three times.
				AssetManager.instance.ReleaseAsset(pair.Key.ToString());
			}
		}
		
		ListData.Clear();
	}
}
