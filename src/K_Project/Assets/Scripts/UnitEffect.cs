/*
 * Shows a unit model in front of a rarity-coloured particle background. CreateUnitEffect or
 * setRareType(int) picks one of three RareType values, and setRareType(RareType, int) instantiates
 * the matching backParticle prefab as a child and asks AssetManager to load the unit asset.
 * makeUnit runs when that load completes and places the model under unitTrans.
 */
using System;

using UnityEngine;
using static DefineClass;

public class UnitEffect : MonoBehaviour
{
	public Transform 		unitTrans;
	/// <summary>
	/// Indexed by RareType cast to int, so the entries must follow the order Blue, Gold, Dark, and
	/// Max sets the length.
	/// </summary>
	public GameObject[] 	backParticle	= new GameObject[(int)RareType.Max];
		
	public enum RareType
	{
		Blue = 0,
		Gold,
		Dark,

		Max,
	}
	
	public float unitScale = 0.2f;
	
	public static void CreateUnitEffect( UnitData _unit, Transform _parent )
	{
		GameObject _obj = GameObject.Instantiate(Resources.Load("K_UI/UnitUI/UnitEffect")) as GameObject;

		UnitEffect _script = _obj.GetComponent<UnitEffect>();
		RareType _type;
		if(_unit.unitAtt == Att.DARK)		_type = RareType.Dark;
		else								_type = (_unit.starNum >= 5)?RareType.Gold:RareType.Blue;
		_script.setRareType( _type , _unit.tableID);
		
		Transform _trans 	= _obj.transform;
		_trans.parent		= _parent;
	}
	
	public void Release()
	{
	}
	
	public void setRareType(int tableID)
	{
		RareType _rareType = RareType.Blue;
		UnitTableData _tableData = TableDataManager.instance.get_UnitTableData(tableID);
		
		if(_tableData.unitAtt == Att.DARK)
			_rareType = RareType.Dark;
		else if( _tableData.starNum > 3 )
			_rareType = RareType.Gold;
		
		setRareType( _rareType , tableID);
	}
	
	public void setRareType(RareType _effType , int tableID)
	{
		GameObject _obj 	= GameObject.Instantiate(backParticle[(int)_effType]) as GameObject;
		_obj.transform.parent = this.transform;
		
		string _unitName = TableDataManager.instance.get_UnitTableData(tableID).assetID.ToString();
		AssetManager.instance.LoadUnit(_unitName , makeUnit );
	}
	
	void makeUnit( string _name )
	{
		UnityEngine.Object _assetObject = AssetManager.instance.getAssetPrefab(_name);
		
		if(_assetObject != null)
		{
			GameObject _Object = GameObject.Instantiate(_assetObject) as GameObject;
			_Object.GetComponent<NavMeshAgent>().enabled = false;
			
			Animation _ani = _Object.GetComponentInChildren<Animation>();
			if(_ani != null)
			{
				_ani.Play(TextData.Unit_AniName[(int)Unit_Ani_Name.STAND]);
				_ani.wrapMode = WrapMode.Loop;
			}

			Transform _trans 	= _Object.transform;
			float _defScale = _trans.localScale.x;
			_trans.parent 		= this.unitTrans;
			_trans.localPosition = new Vector3(0,0,0);
			_trans.localEulerAngles = new Vector3(0,180,0);
			// Uniform scale built only from the model's x scale: an x scale of 2 with unitScale
			// 0.2 gives 0.4 on every axis.
			_trans.localScale = Vector3.one * (_defScale * unitScale);

			DefineClass.ChangeLayersRecursively(_trans , "TestEffect" );
			
			if(!UserMain.instance.optionData.LowOption)
			{
				SkinnedMeshRenderer _ren = _Object.GetComponentInChildren<SkinnedMeshRenderer>();
				if(_ren != null)
				{
					_ren.quality = SkinQuality.Bone4;
				}
			}
		}
		else
		{
			Debug.Log("_AssetObject == "+_name);	
		}
	}
}
