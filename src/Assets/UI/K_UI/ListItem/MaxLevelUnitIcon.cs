/*
 * Builds a row for one unit by instantiating the UnitIconObj prefab from Resources under
 * unitIconTr, assigning the unit to it, and showing the unit's name and the addCash number.
 */
using UnityEngine;

	public class MaxLevelUnitIcon : MonoBehaviour {
		public Transform unitIconTr;
		public TextMesh unitNameText;
		public TextMesh addCashNumText;

		private UnitIconObj unitIconObj;
		
		public void set_UnitData(UnitData _unitData, int addCash) {
			
			GameObject unitIconObjFb = Instantiate(Resources.Load("K_UI/ListItem/UnitIconObj")) as GameObject;
			unitIconObj = unitIconObjFb.GetComponent<UnitIconObj>();
			// Setting parent keeps the world transform, so local position and scale are reset
			// afterwards to sit exactly at unitIconTr.
			unitIconObj.transform.parent = unitIconTr;
			unitIconObj.transform.localPosition = Vector3.zero;
			unitIconObj.transform.localScale = Vector3.one;

			unitIconObj.SetUnit(_unitData);
			
			unitNameText.text = _unitData.unitName;
			addCashNumText.text = addCash.ToString();
		}
		
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
