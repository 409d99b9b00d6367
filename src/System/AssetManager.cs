using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class AssetManager : MonoBehaviour {
	private static AssetManager assetMain = null;
	public static AssetManager instance {
		get {
			if( assetMain == null ) {
				assetMain = FindObjectOfType(typeof(AssetManager)) as AssetManager;
			}
			return assetMain;
		}
	}
	
	public void OnApplicationQuit() { assetMain = null; }
	
	WWW			www;

	Dictionary<string, AssetData> dic_asset = new Dictionary<string, AssetData>();
	Queue<AssetData> waitQueue = new Queue<AssetData>();
	
	StringBuilder m_path = new StringBuilder(128);
	
	string baseMapPath		= "file://{0}/MapData/{1}.unity3d";
	string baseUnitPath		= "file://{0}/UnitData/{1}.unity3d";
	string baseSndPath		= "file://{0}/SoundData/{1}.unity3d";
	
	
	AssetData	m_EffectMapAssetData;					// 현재 
	public void set_EffectMap(GameObject obj) {
		effectMapObj		= obj;	
	}
	public AssetData effectMapAssetData { get { return m_EffectMapAssetData; } }
	
	GameObject effectMapObj;
	
	AssetData m_MapAssetData;							// 현재 
	
	bool m_bLoading;
	
	
	List<string>	fxNameList = new List<string>();
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if( !m_bLoading && waitQueue.Count > 0 ) {
			AssetData data = waitQueue.Dequeue();	
			
			bool isDestroy = data.isDestroy;
			if( isDestroy ) {
				data = null;
			} else {
				StartCoroutine(loadAssetBundle(data));
			}
		}
	}
	
	
#region NEW_LOADER
	public void LoadMap(int nMapID) {
		m_MapAssetData = LoadAsset(AssetType.Map, "Map_"+nMapID, null);
	}
	
	
	public void LoadMap(int nMapID, loadCompleteDel del) {
		m_MapAssetData = LoadAsset(AssetType.Map, "Map_"+nMapID, del);
	}
	
	public void LoadEffectMap(loadCompleteDel del) {
		m_EffectMapAssetData = LoadAsset(AssetType.Map, "EffectMap", del);
	}
	
	
	public AssetData LoadUnit( string _name, loadCompleteDel del ) {
		return LoadAsset(AssetType.Unit, _name, del);
	}
	
	// BGM LOAD
	public AssetData LoadBGM( string _name, loadCompleteDel del ) {
		return LoadAsset(AssetType.BGM, _name, del);
	}
		
	// Sound LOAD
	public AssetData LoadFX(string _name, loadCompleteDel del = null ) {
		if( string.IsNullOrEmpty(_name) ) {
			return null;
		}
		
		
		if( !fxNameList.Contains(_name) ) {
			fxNameList.Add(_name);
		}
		return LoadAsset(AssetType.FX, _name, del);
	}
	
	public void releaseAllFxSound() {
		foreach( string _name in fxNameList ) {
			ReleaseFxAsset(_name);
		}
		
		fxNameList.Clear();
	}
	
	
	
#endregion
	
	AssetData LoadAsset( AssetType type, string _name, loadCompleteDel del ) {
		if( dic_asset.ContainsKey( _name ) ) {
			dic_asset[_name].nRef++;
			
			if( del != null ) {
				if( dic_asset[_name].assetData == null ) {
					dic_asset[_name].comDel += del;
				} else {

					del(_name);
				}
			}
			return dic_asset[_name];
		}
		
		
		AssetData data = new AssetData(_name, type);
		dic_asset.Add( _name, data );
		data.nRef++;
		data.comDel += del;
		
		waitQueue.Enqueue(data);
		
		return data;
	}
	
	public void ReleaseMap() {
		if( m_MapAssetData != null ) {
			ReleaseAsset(m_MapAssetData.name);
		}
		
		m_MapAssetData = null;
	}
	
	
	public void ReleaseEffectMap() {
		if( m_EffectMapAssetData != null ) {
			ReleaseAsset(m_EffectMapAssetData.name);
			Object.Destroy(effectMapObj);
		}
		
		m_EffectMapAssetData = null;
	}
	
	
	public void ReleaseAsset( string _key ) {
		if( _key == null ) {
			Debug.LogError("ReleaseAsset key is Null" );
			return;
		}
		
		if( dic_asset.ContainsKey( _key ) ) {
			AssetData data = dic_asset[_key];
			if( --data.nRef <= 0 ) {
				dic_asset[_key].Release();
				dic_asset[_key] = null;
				dic_asset.Remove( _key );
			}
		}
	}
	public void ReleaseFxAsset(string _key) {
		if( _key == null ) {
			Debug.LogError("ReleaseAsset key is Null" );
			return;
		}
		
		if( dic_asset.ContainsKey( _key ) ) {
			dic_asset[_key].Release();
			dic_asset[_key] = null;
			dic_asset.Remove( _key );
		}
	}
	
	IEnumerator loadAssetBundle( AssetData _data ) {
		m_bLoading = true;
		m_path.Remove(0, m_path.Length);
		
		if( _data.type == AssetType.Map ) {
			m_path.AppendFormat(baseMapPath, AddFileManager.FileDownUrl, _data.name);
		} else if( _data.type == AssetType.Unit ) {
			m_path.AppendFormat(baseUnitPath, AddFileManager.FileDownUrl, _data.name);
		} else {
			m_path.AppendFormat(baseSndPath, AddFileManager.FileDownUrl, _data.name);
		}
		
#if UNITY_EDITOR
		Debug.Log("download=" + m_path.ToString());
#endif
		www = new WWW(m_path.ToString());
		
		yield return www;
		
		m_bLoading = false;
		
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError(www.error);
		} else {
			if( _data != null && _data.isDestroy == false ) {
				_data.assetData = www.assetBundle;
			} else {
				_data = null;
			}
		}
		
		completeAssetLoad(_data);
	}
	
	void completeAssetLoad(AssetData data) {
		
		if( data != null ) {
			if( data.type == AssetType.Map ) {
				getAssetSceneLoad(data.name);
			}
			
			if( data.comDel != null && data.comDel.Target != null) {
				data.comDel(data.name);
			}
			data.comDel = null;
		}
		
		if( www != null ) {
			www.Dispose();
			www = null;
		}
	}
	
	public Object getAssetPrefab( string _name ) {
		if( !dic_asset.ContainsKey(_name ) ) {
			Debug.LogError("dic_asset Not Contain Data : " + _name );
			return null;
		}
		
		return dic_asset[_name].getPrefab();
	}
	
	public Object getAssetFxPrefab( string _name ) {
		if( !dic_asset.ContainsKey(_name ) ) {
			Debug.LogError("dic_asset Not Contain Data : " + _name );
			return null;
		}
		
		return dic_asset[_name].getPrefab();
	}
		
	void getAssetSceneLoad(string _name ) {
		if( !dic_asset.ContainsKey(_name ) ) {
			Debug.LogError("dic_asset Not Contain Data : " + _name );
			return;
		}
		
		dic_asset[_name].LoadScene();
	}
}

public class AssetData {
	public string		name;
	public AssetType	type;
	
	
	public AssetBundle	assetData;
	public int			nRef;
	public loadCompleteDel comDel;
	
	public bool			isDestroy;
	
	public AssetData( string _name, AssetType _type ) {
		name 	= _name;
		type 	= _type;
		nRef	= 0;
	}
	
	public AssetData( string _name, AssetType _type, loadCompleteDel del ) : this(_name, _type) {
		comDel 		= del;
	}
		
	public void Release() {
		if( assetData != null ) {
			assetData.Unload(true);
		}
		
		assetData = null;
		name = null;
		comDel = null;
		
		isDestroy = true;
	}
	
	public GameObject getPrefab() {
		if( assetData == null ) {
			if( TextData.debug ) {
				Debug.LogError("getPrefab Error Asset Data Null " + name);
			}
			return null;
		}
		
		if( type == AssetType.Map ) {
			if( TextData.debug ) {
				Debug.LogError(type + " getPrefab Error " + name);
			}
			return null;
		}

		return assetData.mainAsset as GameObject;
	}
	
	public bool LoadScene() {
		if( type == AssetType.Unit ) {
			Debug.LogError(type + " LoadScene Error " + name);
			return false;
		}
		
		try {
			assetData.LoadAll();
			UnityEngine.Application.LoadLevelAdditive(name);
		} catch( System.Exception e ) {
			Debug.Log(e.ToString());
			return false;
		}
		
		return true;
	}
}
