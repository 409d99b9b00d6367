/*
 * Fills a unit card for a unit table ID from table data. It sets the star background sprite, the
 * star sprite and the max level text, and it loads the card image asynchronously through
 * ImageManager. imgName holds the loaded image name so that releaseItem, or a later set_UnitItem
 * call, can release it. The load callback creates the sprite only if unitTexture still exists.
 */
using UnityEngine;

	public class GetUnitItem : MonoBehaviour {
		public tk2dSprite starBackImg;
		public tk2dSprite starImg;
		
		public tk2dSprite newImg;
		
		public TextMesh maxLevel;
		
		public tk2dSpriteFromTexture unitTexture;
		public tk2dSlicedSprite infoBack;
		
		private string imgName;
		
		public void set_UnitItem(int tableID) {
			// A name left over here means releaseItem was not called before reuse, so the old
			// image is released before a new name is assigned.
			if (imgName != null) {
				Debug.LogError("GetUnitItem already had imgName:"+imgName);
				ImageManager.instance.releaseImage(imgName);
			}
			
			UnitTableData data = TableDataManager.instance.get_UnitTableData(tableID);
			
			newImg.gameObject.SetActive(false);
			
			string starName = DefineClass.get_UnitCardBackSpriteName(data.unitAtt, data.starNum);
			starBackImg.SetSprite(starName);
			
			imgName = TextData.UnitCardPath(tableID);
			
			ImageManager.instance.loadImage(imgName,imgLoadComdel);
			
			// The max level comes from the star data for the unit's star count. For example,
			// starNum 3 reads get_UnitStarData(3).maxLevel and sets the sprite "Inven_Star3".
			maxLevel.text = (TableDataManager.instance.get_UnitStarData(data.starNum).maxLevel).ToString();
			starImg.SetSprite("Inven_Star" + data.starNum);
		}
		
		public void hide_LvInfo(){
			infoBack.gameObject.SetActive(false);
			starImg.transform.localPosition = new Vector3(0.0f, -60f, -0.1f);
		}
		
#region Release Method
		private void OnDestroy() {
			unitTexture.Clear();
		}

		public void releaseItem() {
			if (!string.IsNullOrEmpty(imgName)) {
				unitTexture.Clear();
				
				ImageManager.instance.releaseImage(imgName);
				imgName = null;
			}
		}
#endregion
		void Start () {}
		void Update () {}
		
		private void imgLoadComdel(string name) {
			// A destroyed unitTexture compares equal to null in Unity, so the image is released
			// instead of being used.
			if(unitTexture == null){
				if (!string.IsNullOrEmpty(imgName)) {
					ImageManager.instance.releaseImage(imgName);
					imgName = null;
				}
			}else{
				unitTexture.Create(tk2dSpriteCollectionSize.ForTk2dCamera(),ImageManager.instance.getImage(name),tk2dBaseSprite.Anchor.MiddleCenter,transform);
			}
		}
		
	}
