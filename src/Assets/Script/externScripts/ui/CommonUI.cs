using UnityEngine;

public class CommonUI : UIBase {
    private enum BotMenu { Unit = 0, Summon, Store, Friend, Menu, MAX }

    public tk2dUIItem[] botMenu;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
