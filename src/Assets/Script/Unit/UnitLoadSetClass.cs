/*
 * Loads the asset for one unit, looking it up through the unit table's asset ID. When the load
 * callback fires, it places a copy under the given parent: navigation agent off, at the local
 * origin, turned 180 degrees, enlarged twelvefold. It can add a reinforce effect and takes the
 * parent's layer.
 */
using UnityEngine;

public class UnitLoadSetClass
{
	private UnitData	data;
	private Transform	Parent;
	private bool		Effect;

	public UnitLoadSetClass(UnitData _data, Transform _parent, bool _eff)
	{
		data	= _data;
		Parent	= _parent;
		Effect	= _eff;

		// The table row maps the unit's table ID to the asset ID, and its text form is the key the
		// asset loader is given.
		int id	= TableDataManager.instance.get_UnitTableData(data.tableID).assetID;
		AssetManager.instance.LoadUnit(id.ToString(), new loadCompleteDel(SetGameObject));
	}

	private void SetGameObject(string name)
	{
		Object _AssetObject	= AssetManager.instance.getAssetPrefab(name);
		if(_AssetObject != null)
		{
			// If the parent is gone by the time the load finishes, nothing is instantiated.
			if(Parent == null)
				return;

			GameObject obj				= (Object.Instantiate(_AssetObject) as GameObject);
			NavMeshAgent agent			= obj.GetComponent<NavMeshAgent>();
			agent.enabled				= false;

			Transform _transform		= obj.transform;
			Vector3 vecScale			= _transform.localScale;

			_transform.parent			= Parent;
			_transform.localPosition	= Vector3.zero;
			_transform.localEulerAngles	= new Vector3(0, 180, 0);
			// The prefab's own scale is kept and multiplied, so a prefab at scale 1 shows at 12.
			_transform.localScale		= vecScale * 12;

			if( Effect )
				EffectManager.instance.make_ReinforceEffect(_transform, data, _transform.localScale.x);

			DefineClass.ChangeLayersRecursively(_transform, Parent.gameObject.layer);
		}
		else
		{
			Debug.LogError("_AssetObject NULL == " + name);
		}
	}
}
