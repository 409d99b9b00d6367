/*
 * Shows a newly obtained unit from GameData.selectUnitData, with a title sprite, the unit's
 * effect, its name, info and stars. The static TitleSpriteName is used once and then cleared. The
 * success sound plays only on the first BringIn of this instance. A tap more than one second after
 * the screen first updates closes it and returns to the previous UI, or to the lobby post screen.
 * It then clears the selected unit.
 */
using UnityEngine;


public class GetFreshUnitUI : UIBase {

	public static string TitleSpriteName;

	public tk2dSprite TitleSprite;
	
	public bool m_SoundOn = true;
	
	public GameObject UnitEffectPrefab;
	
	public TextMesh unitName;
	public tk2dTextMesh unitAttInfo;
	
	public UnitStarEffUI m_pStartEff;
	
	private UnitEffect m_pUnitEffect;



	public bool SoundOn {
		get {
			return m_SoundOn;
		}
		set {
			m_SoundOn = value;
		}
	}

	public override void BringIn() {
		base.BringIn();
		
		UIManager.instance.hide_TopUI(true);
		UIManager.instance.hide_BotBtn(true);
		
		if(m_SoundOn) {
			m_SoundOn = false;
			SoundManager.instance.playFxSound(SoundIndex.unit_success1);
		}

		if(string.IsNullOrEmpty(TitleSpriteName) == false) {
			TitleSprite.SetSprite(TitleSpriteName);

			// Cleared so a later opening keeps its current title unless a new one is set.
			TitleSpriteName = null;
		}
		
		if(this.EffParent == null)
			EffParent = this.transform;
		
		// The unit effect, name, info text and stars are filled only when no effect object exists.
		// backPopUp releases and destroys that object.
		if(m_pUnitEffect == null)
		{
			GameObject obj = Instantiate(UnitEffectPrefab) as GameObject;
			obj.transform.parent = EffParent;
			m_pUnitEffect = obj.GetComponent<UnitEffect>();
			
			m_pUnitEffect.setRareType(GameData.selectUnitData.tableID);
			
			if(this.unitName != null) {
				unitName.text = GameData.selectUnitData.UnitUiLevelName;
			}

			//유닛 정보 텍스트 표시.
			if(this.unitAttInfo != null) {
				unitAttInfo.text = GameData.selectUnitData.GetInfoText();
			}
		
			m_pStartEff.SetStar(GameData.selectUnitData);
		}
		
		// A new pang-pang effect is made on each BringIn, at local position (320, 512).
		// RemovePangPangEffect destroys it.
		pangpangEffect = EffectManager.instance.make_PangPangEffect(transform); 
		pangpangEffect.transform.localPosition = new Vector3(320.0f, 512.0f, 0.0f);
		
	}

	public Transform EffParent;

	GameObject pangpangEffect;  
	
	public void RemovePangPangEffect() { 
		Destroy(pangpangEffect);
	}
	
	public override void backPopUp () {
		base.backPopUp ();
		
		if(m_pUnitEffect != null)
		{
			m_pUnitEffect.Release();
			Destroy(m_pUnitEffect.gameObject);
		}
	}
	
	private float m_runTime;
	
	void Update () {
		TouchCheck();
	}
	
	public void TouchCheck() 
	{
		m_runTime += Time.deltaTime;
		
		// m_runTime keeps adding up from the first Update, so only the first second blocks taps.
		if(Input.GetMouseButtonUp(0) && m_runTime > 1.0f) 
		{   
			UIManager.instance.release_UI(SoundIndex.menu_button_1);

			if(!UIManager.instance.BringIn_Check())
				UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.POST_MAIN, SoundIndex.menu_button_1);
			else 
				UIManager.instance.BringIn_UI();
			
			// Cleared after leaving, because the selected unit was set only for this screen.
			GameData.selectUnitData = null;
		}
	}
}
