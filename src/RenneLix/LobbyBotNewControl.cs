/*
 * On each enable, shows the new-marker if the user has new units (isUnitBtn true) or new equipment
 * otherwise.
 */
using UnityEngine;

public class LobbyBotNewControl : MonoBehaviour {
	public GameObject newIcon;
	
	
	public bool isUnitBtn;//이거 true면 유닛버튼이고 false면 무기버튼
	
	void OnEnable(){
		bool bNew = false;
		
		if(isUnitBtn){
			bNew = UserMain.instance.isNewUnitExist();
		}else{
			bNew = UserMain.instance.isNewEquipment();
		}
		newIcon.SetActive(bNew);
	}
}
