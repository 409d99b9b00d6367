/*
 * Shows one unit entry in a list: name, info text, stars, party marker, limit-break badge and a 3D
 * model. SetUnitData fills it. The model is loaded there only when no UnitUiManager exists;
 * otherwise it must be loaded by calling UnitModelObjectLoad. Animation requests are stored by
 * AniPlay and applied from Update once a model with an Animation exists. SelectUnit switches
 * render layers, tweens the model and shows the info panel.
 */
using UnityEngine;

public class UnitItemUI : MonoBehaviour {
    public TextMesh Name_Text;
    public Transform Name_Trans;
	public tk2dTextMesh UnitInfo_Text;

	public GameObject	InfoParent;
	public UnitData		data;

	public tk2dUIItem	infoBtn;
	public GameObject	UnitModel;
	public bool			UnitLoadFlag = false;
	Animation			UnitAni;
	AniState			AniSaveState = AniState.None;
	public tk2dSprite	PartyImg;
	public GameObject	NewImage;

	public UnitStarEffUI	StarUi;
	UnitItemType			m_uiType;

	public tk2dUIItem		ModelClickEvent;
	public tk2dSprite BreakLimitObj;

	public 		GameObject		TestObject;

	void Start() {
		infoBtn.OnClick += infoBtnUI;
		ModelClickEvent.OnClick += TouchModelClick;
	}

	void infoBtnUI() {
		// MyUnit and TableUnit open the unit info popup. FriendUnit first dismisses the current
		// menu and opens the friend popup.
		if( m_uiType == UnitItemType.MyUnit) {
			GameData.selectUnitData = data;
			UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoPopup);
		}
		else if(m_uiType == UnitItemType.FriendUnit) {
			FriendManager.instance.selectUnitData = data;
			UIManager.instance.Dismiss_UI();
			UIManager.instance.addUIMenu(UI_InfoType.FriendUnitInfoPopup);
	
		}
        else if (m_uiType == UnitItemType.TableUnit) {
            GameData.selectUnitData = data;
            UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoPopup);
        }
	}

	void Update() {
		if( AniSaveState != AniState.None ) {
			AniPlayCheck(AniSaveState);
		}
	}

	public void SetUnitData( UnitData _unit )
	{
		SetUnitData( _unit, UnitItemType.MyUnit );
	}

	public void SetUnitData( UnitData _unit, UnitItemType _type ) {
		m_uiType = _type;
		data = _unit;
		
		SetUnitDataInfo();
		
		// Details stay hidden until SelectUnit(true) shows them.
		InfoParent.SetActive( false );
		
		if(UnitUiManager.instance == null) {
			UnitModelObjectLoad();
		}

		StarUi.SetStar( data );
		AniPlay(AniState.IDLE);

		SetPartyImage();

		if( _unit.NewGetFlag ) {
			NewImage.SetActive(true);
		}

        // During the tutorial, only Normal units outside the party are registered as tutorial tap
        // targets.
        if (TutoManager.instance.TutoPlayCheck() && !UserMain.instance.isPartyUnit(_unit.unitIndex) && _unit.unitType == UnitType.Normal) TutoManager.instance.AddTutoBtn(3, ModelClickEvent.gameObject);
	}

	public void UnitModelObjectLoad() {
		UnitModel = UniObjManager.instance.LoadUnitObject(data, transform);
		UnitModel.transform.localEulerAngles = Vector3.zero;
		UnitLoadFlag = true;

		// TestObject is reparented onto the model and scaled by 150, so it moves with it.
		TestObject.transform.parent = UnitModel.transform;
		TestObject.transform.localPosition = Vector3.zero;
		TestObject.transform.localScale = Vector3.one * 150f;
	}

	public void DeleteModelObject() {
		// UnitLoadFlag guards against destroying a model that was never loaded or was already
		// removed.
		if(!UnitLoadFlag) return;

		Destroy(UnitModel);
		UnitLoadFlag = false;
	}

	public void SetPartyImage() {
		if( m_uiType == UnitItemType.MyUnit ) {
			UserMain.instance.SetPartyImage(data, PartyImg, -1);
		}
	}

	public void AniPlay( AniState _aniplay ) {
		AniSaveState = _aniplay;
	}

	/// <summary>
	/// Retries every frame until the model and its Animation exist. The AniState value indexes the
	/// animation name table; the request is cleared only after a clip has played.
	/// </summary>
	public void AniPlayCheck( AniState _aniplay ) {
		if( UnitModel == null ) {
			return;
		}
		if( UnitAni == null ) {
			UnitAni = UnitModel.GetComponentInChildren<Animation>();
		}

		if( UnitAni != null ) {
			UnitAni.Play(TextData.Unit_AniName[(int)_aniplay]);
			UnitAni.wrapMode = WrapMode.Loop;
			AniSaveState = AniState.None;
		}

	}

	public void SetUnitDataInfo() {
        Name_Text.text = data.UnitUiLevelName;
        UnitInfo_Text.text = data.GetInfoText();
		BreakLimitObj.gameObject.SetActive(data.BreakLimit > 0);
		// Badge sprite name is "CommonIcon_5" followed by 3 plus BreakLimit, so BreakLimit 1 gives
		// "CommonIcon_54".
		if( data.BreakLimit > 0 ) BreakLimitObj.SetSprite("CommonIcon_5" + (3+data.BreakLimit)); 
	}

	/// <summary>
	/// Requires the model to be loaded. Selecting moves it to the "SelectUnitList" layer, scales it
	/// to 1.25, raises it by 80 and lifts the name to y 425; deselecting restores the "UnitList"
	/// layer, scale 1, origin and y 320. Each tween takes 0.2 seconds.
	/// </summary>
	public void SelectUnit( bool _select ) {
		StarUi.gameObject.SetActive( _select );

		if( _select ) {
			int layer = LayerMask.NameToLayer("SelectUnitList");
			UnitModel.transform.gameObject.layer = layer;
            DefineClass.ChangeLayersRecursively(UnitModel.transform, layer);
            

			TransAni.Scale( UnitModel ).set(Vector3.one * 1.25f, 0.2f);
			TransAni.position( UnitModel ).set(new Vector3(0, 80f, 0), 0.2f );
			TransAni.position( Name_Text.gameObject ).set(new Vector3(0.0f, 425f, -200f), 0.2f);
		}
		else {
			int layer = LayerMask.NameToLayer("UnitList");
			UnitModel.transform.gameObject.layer = layer;
            DefineClass.ChangeLayersRecursively(UnitModel.transform, layer);

			TransAni.Scale( UnitModel ).set(Vector3.one, 0.2f);
			TransAni.position( UnitModel ).set(Vector3.zero, 0.2f);
			TransAni.position( Name_Text.gameObject ).set(new Vector3(0.0f, 320f, -200f), 0.2f);
		}

		InfoParent.SetActive( _select );
		infoBtn.gameObject.SetActive( _select );
	}

	private void TouchModelClick() {
		// Acts only when this entry is already the manager's selected unit, so the first tap
		// selects and a second tap opens the bottom menu.
		if( UnitUiManager.instance != null && UnitUiManager.instance.SelectUnitData == this.data ) {
			UnitUiManager.instance.SelectUnitBottomMenuPass(data);
		}
	}
}
