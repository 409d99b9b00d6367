/*
 * Drives the evolution screen for the unit placed in the static ReceiveUnitUi before BringIn.
 * UnitDataSetting matches each required material to an owned unit that is not in the party, or
 * shows a darkened placeholder. It also requests before and after 3D previews, which AssetManager
 * delivers to makeUnit. Evolving passes a level, material and money check and a confirmation popup
 * before the server request. The reply updates money and the unit, removes the materials and hands
 * off to the result screen through static fields. Update also scrolls the tip text.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitEvolutionUi : UIBase {
	public static UnitData	ReceiveUnitUi;
	public tk2dUIItem	EvolutionBtn;
	public tk2dUIItem	OutBtn;
	public tk2dUIItem[]	EvolListBtn;
	private UnitData SelectUnitData;
	private UnitData NextUnitData;

	public GameObject	GameUnitPrefab;
	public Transform[] RefUnitParent;

	bool EvolutionFlag = false;

	public Transform[]	ParentList;
    public tk2dTextMesh[] UnitInfo;
	public UnitStarEffUI[]	StarEffUI;

    public TextMesh Price_Text;

	/// <summary>
	/// Owned units already matched as materials; prevents the same unit filling two slots.
	/// </summary>
	List<UnitData>	NeedUnitData = new List<UnitData>();	// 사용되는 유닛들

	void Start() {
		OutBtn.OnClick += TouchOutMenu;
		EvolutionBtn.OnClick += TouchEvolution;
		TutoManager.instance.AddTutoBtn(30, EvolutionBtn.gameObject);

		for( int i = 0 ; i < EvolListBtn.Length ; ++i  ) {
			EvolListBtn[i].OnClickUIItem += Touch_UnitInfo;
		}

		if( TipTextTrans == null && TextTip != null ) {
			TipTextTrans = TextTip.transform;
		}

		TextTip.text = TextData.UnitUI[3];
	}

	void Update() {
		UpdateCheckTipBox();
	}

	public override void BringIn() {
		base.BringIn();
		UnitDataSetting();
	}

	public void UnitDataSetting() {
		// Runs only while SelectUnitData is unset, so setup happens once per instance.
		if( SelectUnitData == null ) {
			SelectUnitData = ReceiveUnitUi;

			int[] ConsumeID = SelectUnitData.getEvolutionConsumeUnit();
			EvolutionFlag = true;
			NeedUnitData.Clear();

			bool bHaveUnit = false;
			// Exactly five material slots are read. An ID of 0 or less marks an empty slot, whose
			// holder is hidden.
			for( int i = 0 ; i < 5 ; ++i ) {
				int tempID = ConsumeID[i];
				if( tempID > 0 ) {
					UnitData targetData = FindUnit(tempID);										// 필요 유닛들.

					// bHaveUnit is recomputed for each slot. One missing material creates a
					// placeholder and clears EvolutionFlag, which blocks evolving.
					bHaveUnit = targetData != null;
					if( targetData == null ) {
						targetData = new UnitData(tempID, TableDataManager.instance.get_UnitTableData(tempID), 1, 1 );	// 없으면...임시 유닛...
                        EvolutionFlag = false;
					}

					CreateNeedCardObject(i , targetData, bHaveUnit );
				}
				else {
					RefUnitParent[i].gameObject.SetActive(false);
				}
			}

			// Both previews are built from table IDs at level 1: the current form, and the form
			// named by the table's evolutionIndex.
			UnitData BeforeUnit = new UnitData(1, SelectUnitData.tableID, 1, 1);	// 진화전 유닛
			int TableIndex = SelectUnitData.table.evolutionIndex;		// 테이블 인덱스 값
			NextUnitData = new UnitData(1, TableIndex, 1, 1);			// 진화후 유닛..		
			CreateUnitObject(BeforeUnit, 0);
			CreateUnitObject(NextUnitData, 1);

			Price_Text.text = SelectUnitData.getEvolutionPrice().ToString();
            CurrsorScript.SetStop(!EvolutionFlag); // 진화재료 체크
		}
	}

	/// <summary>
	/// 진화 재료 찾기
	/// </summary>
	public UnitData FindUnit(int _tableID) {
		Dictionary<int, UnitData> dic = UserMain.instance.get_UnitDataDic();
		
		foreach( KeyValuePair<int, UnitData> pair in dic ) {
			// A candidate must match the table ID, be outside the party and not be claimed yet.
			// For example, two slots needing the same ID with one copy owned: the first slot gets
			// it, the second returns null and becomes a placeholder.
			if( pair.Value.tableID == _tableID && !UserMain.instance.isPartyUnit( pair.Key ) && NeedUnitData.IndexOf(pair.Value) < 0 ) {
				NeedUnitData.Add(pair.Value);
				return pair.Value;
			}
		}
		
		return null;
	}

	private void CreateNeedCardObject(int _index, UnitData _data, bool bHave ) {
		GameObject pOb = Instantiate(GameUnitPrefab) as GameObject;
		Transform pTr = pOb.transform;
		pTr.parent = RefUnitParent[_index];
		pTr.localScale = Vector3.one;
		pTr.localPosition = Vector3.zero;
		UnitIconObj obj = pOb.GetComponent<UnitIconObj>();
		obj.SetUnit(_data);

		if( !bHave ) {
			obj.UnitCardSprite.color = NoHaveColor;
		}
	}

	/// <summary>
	/// Dark grey tint (32/255 on each channel) for material cards the user lacks.
	/// </summary>
	Color NoHaveColor = new Color(32/255f, 32/255f, 32/255f);

	private void CreateUnitObject( UnitData _unit, int _uiIndex ) {
		tk2dTextMesh	pText = UnitInfo[_uiIndex];

		StarEffUI[_uiIndex].SetStar( _unit );
		// The model arrives asynchronously through makeUnit; stars and info text are set
		// immediately.
		AssetManager.instance.LoadUnit(_unit.table.assetID.ToString(), makeUnit );
		pText.text = _unit.GetInfoText();
	}

	/// <summary>
	/// Asset manager 쪽에서, 호출 하는 IO 함수. 오브젝트 하나 만드는 부분. 
	/// </summary>
	void makeUnit( string _name ) {
        // The target slot is chosen by comparing the loaded asset name with the after-form asset
        // ID: a match goes to slot 1, anything else to slot 0.
        int _index = NextUnitData.table.assetID.ToString() == _name ? 1 : 0;
        Transform parent = ParentList[_index];

        UnityEngine.Object pPrefab = AssetManager.instance.getAssetPrefab(_name);
		if( pPrefab != null ) {
			GameObject pOb = Instantiate(pPrefab) as GameObject;
			Transform pTr = pOb.transform;
			NavMeshAgent Nav = pOb.GetComponent<NavMeshAgent>();
			// The preview is placed by hand, so its NavMeshAgent is disabled. It is scaled by 15,
			// turned 180 degrees and moved to the GUI layer.
			Nav.enabled = false;
			Vector3 nScale = pTr.localScale;
			pTr.parent = parent;
			pTr.localScale = nScale * 15f;
			pTr.localPosition = Vector3.zero;
			pTr.localEulerAngles = new Vector3(0, 180, 0);

			DefineClass.ChangeLayersRecursively(pTr, TextData.GUILayer);
			Animation Ani = pOb.GetComponentInChildren<Animation>();
			// Plays clip 13 of the animation name table if the model has it, otherwise clip 1,
			// looping.
			string AniText = TextData.Unit_AniName[1];

			foreach (AnimationState ani in Ani) {
				if ( ani.clip.name.Equals(TextData.Unit_AniName[13]) ) {
					AniText = TextData.Unit_AniName[13];
					break;
				}
			}

			Ani.Play(AniText);
			Ani[AniText].wrapMode = WrapMode.Loop;
		}
	}

	void TouchOutMenu() {
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI(false);
	}

	void TouchEvolution() {
        // Checks run in order: the unit must be at its table max level, all materials must be
        // owned, and the player must afford the price. Only then is the confirmation popup shown.
        if (SelectUnitData.level<SelectUnitData.TableMaxLevel) {
            PopUpManager.instance.addAlertPopDialog(TextData.PopUpText[13]);
            return;
        }
		if( !EvolutionFlag ) {
            PopUpManager.instance.addAlertPopDialog(TextData.PopUpText[12]);
			return;
		}

        if ( !UserMain.instance.checkPlayerPoint(MoneyType.Game, SelectUnitData.getEvolutionPrice())) return;
        PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise, null, TextData.PopUpText[28], reinforcePopResultDel));
	}

	void reinforcePopResultDel(PopResult res, System.Object o) {
		if (res == PopResult.Yes) {    
			NetManager.instance.SendUnitEvolution(SelectUnitData, reciveEvolutionResult);
		}
	}

    private void reciveEvolutionResult(Dictionary<string, System.Object> data) {
        int code = JsonDecode.toInt("ResultCode", data);
        // A nonzero ResultCode shows a network alert with the request name and code and leaves all
        // data untouched.
        if (code != 0) {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.MonEv, code));
            return;
        }
        // The table ID is captured before SetEvolution replaces it, so the result screen can show
        // the former unit.
        int originTableID = SelectUnitData.tableID;

        MissionManager.instance.AddMissionCntCheck(MissionType.UnitEvolution, 1);

        MoneyType mType = (MoneyType)System.Convert.ToInt32(data["ItTp"]); //유닛 진화비용 타입 (골드나 캐시)
        int mNum = System.Convert.ToInt32(data["ItNum"]);

        UserMain.instance.updateSeverPoint(mType, mNum);   

        SelectUnitData.SetEvolution(data);		// 테이블 값을 M매칭후 실 데이터로 변경

        UnitUiManager.instance.ChangeUnitList.Add(SelectUnitData);

        List<object> _Needs = (List<object>)JsonDecode.toList("MtrMonLst", data);

        // Deletes the material units the server lists, capped at the length of
        // LvEvolConsumeUnitList.
        for (int i = 0 ; i < GameData.LvEvolConsumeUnitList.Length; i++) {
            if (i < _Needs.Count ) {
                UnitData _data = UserMain.instance.get_UnitData(System.Convert.ToInt32(_Needs[i]));
                UnitUiManager.instance.DeleteUnit(_data);
			}
		}

        NeedUnitData.Clear();


        NetSockets.instance.CardBuyMessageSend(GatchaKIND.MONSTER_UP, SelectUnitData.starNum, SelectUnitData.unitName);

        GameData.selectUnitData = SelectUnitData;
        // These statics configure the result screen opened below: before-form unit, next menu, a 5
        // second timer and the title sprite.
        UnitSumResultUI.RefUnit = new UnitData[1]{ new UnitData(0, originTableID, 1, 1) };
        UnitSumResultUI.NetxtUi = UI_InfoType.Unit_InfoFresh;
        UnitSumResultUI.UiNextTimer = 5f;
        GetFreshUnitUI.TitleSpriteName = "Hero_29";
        UIManager.instance.release_UI();
        UIManager.instance.addUIMenu(UI_InfoType.UnitJinhwa_UI);
	}

	/// <summary>
	/// 정보 TEXT 보여주기
	/// </summary>
	private void Touch_UnitInfo(tk2dUIItem _item) {
		// Button index i matches material slot i in the consume array.
		for( int i = 0 ; i < EvolListBtn.Length ; ++i ) {
			if( EvolListBtn[i] == _item ) {
                int[] tempAry = SelectUnitData.getEvolutionConsumeUnit();
                UnitTableData tempTable = TableDataManager.instance.get_UnitTableData(tempAry[i]);

                PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, tempTable.name, tempTable.unitText));
				break;
			}
		}
	}

	public TextLabel	TextTip;
	Transform	TipTextTrans;
	public CurrsorSizeMove		CurrsorScript;
	float		TextMoveMaxX;

	public void UpdateCheckTipBox() {
		if ( TipTextTrans == null ) {
			TipTextTrans = TextTip.transform;
		}
		// TextMoveMaxX starts at 0, so the first call sets it to minus (text width plus 40). For a
		// width of 200 that is -240.
		if( TextMoveMaxX == 0 ) {
			TextMoveMaxX -= TextTip.GetWidthSize() + 40f;
		}
		// Scrolls left at 50 units per second; once x reaches the limit it jumps back to x = 300.
		TipTextTrans.localPosition -= new Vector3(50f, 0, 0) * Time.deltaTime;
		
		if( TextMoveMaxX >= TipTextTrans.localPosition.x ) {
			TipTextTrans.localPosition = new Vector3 (300, 0, 0); // 원점에서 너무 멀어지면  return위치가 이상하다더만... 
		}
	}
}
