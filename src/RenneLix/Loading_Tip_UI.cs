/*
 * Shows one random tip image per activation: OnEnable hides the sprite and rearms a one-shot load
 * that Update issues, the load callback rebuilds the sprite from the loaded texture, and OnDisable
 * releases that image.
 */
using UnityEngine;

public class LoadingTipUI : MonoBehaviour {

	public tk2dSpriteFromTexture tipImage;
	
	public int maxTipImageNum;
	
	string imageName;
	
	bool m_bInit = false;   //Start한번만 되게
	
	void OnEnable(){
		tipImage.gameObject.SetActive(false);
		m_bInit = false;
	}
	
	void Update () {
		if(!m_bInit){
			// The integer Random.Range excludes its upper bound, so with maxTipImageNum 5 the name
			// is Tip/0 to Tip/4.
			imageName = "Tip/"+Random.Range(0,maxTipImageNum);
			ImageManager.instance.loadImage(imageName, imgLoadComdel);
			m_bInit = true;
		}
	}
	
	
	void OnDisable(){
		if(!string.IsNullOrEmpty(imageName)){
			ImageManager.instance.releaseImage(imageName);
			imageName = null;
		}
	}
	
	void imgLoadComdel(string name){
		tipImage.gameObject.SetActive(true);
		tipImage.Clear();
		tipImage.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(name), tk2dBaseSprite.Anchor.MiddleCenter, transform);
	}
}
