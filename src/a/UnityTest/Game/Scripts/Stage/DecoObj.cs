/*
 * Shows a decorative unit model chosen by tableID. make_DecoObj asks AssetManager for the asset
 * named by the ID, and the load callback builds the instance at once if the component is enabled,
 * or defers it to the next OnEnable. makeObj places the instance under rotateObj or this
 * transform, shrinks it, moves it to the GUI layer, loops its idle animation and tints it black
 * unless it is open. set_Open then fades its materials to white over two seconds, and Release
 * frees the asset and destroys the instance.
 */
using UnityEngine;

public class DecoObj : MonoBehaviour {
	
	public int tableID = 0;
	public Transform rotateObj;
	
	GameObject decoObj;
	Animation ani;
	bool bOpen = false;
	string assetName;
	float runTime = 0;
	float endTime = 2f;
	bool bColorAni = false;
	bool m_bActive = false;
	bool m_bAssetLoadComplete = false;
	
	public int particleSize = 1;
	
	public void Release()
	{
		if(!string.IsNullOrEmpty(assetName))
		{
			AssetManager.instance.ReleaseAsset(assetName);
			assetName = null;
		}
		if( decoObj != null)
		{
			Destroy(decoObj);
			decoObj = null;
		}
	}
	
	public void make_DecoObj(bool _bOpen)
	{
		bOpen = _bOpen;
		// Under the low option nothing is loaded, so decoObj stays null and change_Color and the
		// fade do nothing.
		if(!UserMain.instance.optionData.LowOption)
		{
			assetName = tableID.ToString();
			AssetManager.instance.LoadUnit( assetName, unitLoadComdel );
		}
	}

	void OnEnable()
	{
		m_bActive = true;
		if(m_bAssetLoadComplete)
		{
			// The flag is cleared so that a later re-enable does not build a second instance.
			makeObj(assetName);
			m_bAssetLoadComplete = false;
		}
	}

	void OnDisable()
	{
		m_bActive = false;
	}
	
	void unitLoadComdel( string name )
	{
		if(m_bActive)
		{
			makeObj(name);
		}
		else
		{
			m_bAssetLoadComplete = true;
		}
	}

	void makeObj(string name)
	{
		decoObj = GameObject.Instantiate( AssetManager.instance.getAssetPrefab(name) ) as GameObject;
		// Scales particle start size and speed together; a particleSize of 2 doubles both.
		if(particleSize != 1)
		{
			ParticleSystem[] arr = decoObj.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem particle in arr)
			{
				particle.startSize *= particleSize;
				particle.startSpeed *= particleSize;
			}
		}
		Vector3 scale = decoObj.transform.localScale;
		// The prefab's own scale is read before parenting and applied afterwards as the local
		// scale at 70%.
		scale = scale * 0.7f;
		NavMeshAgent navscript = decoObj.GetComponent<NavMeshAgent>();
		if( navscript != null)
		{
			navscript.enabled = false;
		}
		
		if( rotateObj == null )
		{
			decoObj.transform.parent = this.transform;
		}
		else
		{
			decoObj.transform.parent = rotateObj;
		}
		
		decoObj.transform.localPosition = Vector3.zero;
		decoObj.transform.localScale = scale;
		DefineClass.ChangeLayersRecursively(decoObj.transform, TextData.GUILayer);
		decoObj.transform.localRotation = Quaternion.identity;
		
		UnitEventHandler evt = decoObj.GetComponent<UnitEventHandler>();
		if(evt != null)
		{
			evt.hpHide(true);
		}
		
		ani = decoObj.GetComponentInChildren<Animation>();
		
		string aniName = TextData.Unit_AniName[ (int)UNIT_ANI_TYPE.IDLE_2 ];
		// The instance must have an Animation in its children. A failed Play only logs the
		// object's name.
		if( ani.Play( aniName ) )
		{
			
		}
		else
		{
			Debug.Log( TextData.White("decoObj.name:" + decoObj.name) );
		}
		ani.wrapMode = WrapMode.Loop;
		
		if(bOpen == false)
		{
			change_Color(Color.black);
		}
	}
	
	public void change_Color( Color _color )
	{
		if( decoObj == null )
		{
			return;
		}
		SkinnedMeshRenderer[] rendererArr = decoObj.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		for(int i=0; i<rendererArr.Length; i++)
		{
			// Renderer.materials gives per-renderer material instances, so the tint affects only
			// this object.
			Material[] materialArr = rendererArr[i].materials;
			for(int j=0; j<materialArr.Length; j++)
			{
				materialArr[j].SetColor("_Color", _color);
			}
		}
	}
	
	public void Update()
	{
		if( bColorAni )
		{
			// Until the instance exists the fade waits without advancing runTime, so it still runs
			// in full after a late load.
			if( decoObj != null)
			{
				runTime = runTime + Time.deltaTime;
				// The clamp keeps the lerp factor within 0 to 1; once runTime reaches 2 s the
				// colour is white and the timer resets.
				runTime = Mathf.Clamp(runTime, 0, endTime);
				change_Color( Color.Lerp(Color.black, Color.white, runTime / endTime) );
				
				if(runTime >= endTime)
				{
					bColorAni = false;
					runTime = 0;
				}
			}
		}
	}
	
	public void set_Open()
	{
		bColorAni = true;
		runTime = 0;
	}
}
