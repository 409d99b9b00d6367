/*
 * Runs the bottom panel for unit fusion. It fills three reference slots with units, shows the
 * summed coin cost and the success chance, and has the server fuse the three units. Selections
 * arrive from UnitUiManager in two ways: through ChoiceUnit, and through polling of SelectUnitData
 * in Update. Each slot change goes through SetRefUnitData, which refreshes the price, the percent
 * and the check marks, and narrows the unit list to one star grade while slots are filled. A
 * fusion passes local checks and a confirmation popup before the server request. The reply
 * replaces the three units with the new one and opens the result screen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 유닛 합성 화면 도구 관리.
/// </summary>
public class BottomSumUnit : BottomUIBase {

	/// <summary>
	/// Parents for the slot icons. ResetUnitRefData wires touch handlers to slots 0 to 2, so this
	/// list needs at least three entries.
	/// </summary>
	public List<Transform> RefUnitListParent;

	
	/// <summary>
	/// Created once in ResetUnitRefData, with one icon per parent. A slot counts as empty when its
	/// unitdata is null.
	/// </summary>
	private List<UnitIconObj> RefUnitList;


	public tk2dUIItem RefSelectBtn;
	public TextMesh Price_Text;
	public TextMesh Percent_Text;
	public tk2dSprite SelectBtnTextImg;

	public tk2dUIItem SumUnitBtn;

	/// <summary>
	/// Total sellPrice of the slotted units, kept by SetPriceText and used as the fusion cost in
	/// TouchUnitSum.
	/// </summary>
	int Price = 0;

	/// <summary>
	/// Holds the last Show_Arrow value. When true, touching a slot puts the currently selected unit
	/// into it instead of scrolling to that slot's unit.
	/// </summary>
	bool SumChoicFlag = false;


	private void Start() {
		RefSelectBtn.OnClick += TouchRefSelect;
		SumUnitBtn.OnClick += TouchUnitSum;


		// Sets the tip text that UpdateCheckTipBox scrolls each frame.
		TextTip.text = TextData.UnitUI[1];
	}



	private void Update() {
		UpdateCheckTipBox();

		// Compares the list selection with the last one seen and calls ChangeSelectUnit when it
		// differs.
		CheckUnitSelectChange();
	}

	public override void Init() {
		base.Init();

		BtnAni.SetStop(true);

		// Clears the slots before the price and percent are computed, so both start from empty.
		ResetUnitRefData();

		ChangeSelectUnit(null);

		SetPriceText();
		SetSucccessPercent();
	
		// Places the unit already selected in the list into a slot, if it is a normal unit that is
		// not in the party.
		ChoiceUnit(UnitUiManager.instance.SelectUnitData);
	}

	public override void OutMenu() {
		base.OutMenu();

		// Shows the whole unit list again, undoing any star filter set by ReListSort.
		ListOriginalSet();
	}



	public override void RefalshChoiceIcon() {
		// Puts a CommonIcon_44 mark on the list entry of each slotted unit. ChoiceImage skips
		// empty slots.
		ChoiceImage(RefUnitList, "CommonIcon_44");
	}


	/// <summary>
	/// 레퍼More 유닛 자리 셋팅.
	/// </summary>
	private void ResetUnitRefData() {
		// The icons and their touch handlers are built only on the first call. Later calls only
		// empty the slots.
		if(RefUnitList == null) {
			RefUnitList = new List<UnitIconObj>();

			for(int i = 0; i < RefUnitListParent.Count; i++) {
				RefUnitList.Add(CreatePrefab(RefUnitListParent[i]));
			}

			RefUnitList[0].AddColider(TouchUnit_1);
			RefUnitList[1].AddColider(TouchUnit_2);
			RefUnitList[2].AddColider(TouchUnit_3);
		}

		for(int i = 0; i < RefUnitList.Count; i++) {
			RefUnitList[i].SetUnit(null);
		}
	}


	public override void Show_Arrow(bool _show) {
		base.Show_Arrow(_show);

		// Showing the arrows switches slot touches to replace mode.
		SumChoicFlag = _show;
	}




	public override void ChoiceUnit(UnitData _unitData) {
		if(_unitData == null) {
			return;
		}

		// Only UnitType.Normal units can be fusion material. Other types get an alert and change
		// nothing.
		if(_unitData.unitType != UnitType.Normal) {
			PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[25]);
            return;
		}

		// If the unit is already in a slot, SetRefUnitData gets that same slot, which takes the
		// unit out. Choosing a slotted unit again therefore toggles it off.
		for(int i = 0; i < RefUnitList.Count; i++) {
			if(RefUnitList[i].unitdata == _unitData) {
				SetRefUnitData(_unitData, i);

				base.ChoiceUnit(_unitData);
				return;
			}
		}

		// Otherwise the unit goes into the first empty slot, scanning from slot 0.
		for(int i = 0; i < RefUnitList.Count; i++) {
			if(RefUnitList[i].unitdata == null) {
				SetRefUnitData(_unitData, i);

				base.ChoiceUnit(_unitData);
				return;
			}
		}

		// All three slots are full, so the arrows show and the user picks which slot to replace
		// with a touch.
		Show_Arrow(true);

		base.ChoiceUnit(_unitData);
	}

	public override void ChangeSelectUnit(UnitData _unitData) {
		base.ChangeSelectUnit(_unitData);

		// A new list selection cancels any pending slot replacement.
		Show_Arrow(false);
	}


	/// <summary>
	/// Puts _Unit into _slot, or moves it there if it sits in another slot. If it already sits in
	/// _slot, it is removed instead. Example: unit A in slot 1, called with slot 1, leaves slot 1
	/// empty. Called with slot 2, it clears slot 1 and fills slot 2.
	/// </summary>
	private void SetRefUnitData(UnitData _Unit, int _slot) {
		int oldCount = UnitSumRefCount();


		// A party unit is refused before any slot changes.
		if(UserMain.instance.isPartyUnit(_Unit.unitIndex)) {
			PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[12]);
            return;
		}

		bool notInitSet = true;


		for(int i = 0; i < RefUnitList.Count; i++) {
			if(RefUnitList[i].unitdata == _Unit) {
				RefUnitList[i].SetUnit(null);
				if(_slot == i) {
					notInitSet = false;
				}
				break;
			}
		}

		if(notInitSet) {
			RefUnitList[_slot].SetUnit(_Unit);
		}

		SetPriceText();
		SetSucccessPercent();

		RefalshChoiceIcon();
		
		int newCount = UnitSumRefCount();

		// When the first unit goes into an empty set, the list is narrowed to that star grade. It
		// is restored once the last unit leaves.
		if(oldCount == 0 && newCount == 1) {
			ReListSort();
		}

		if(newCount == 0) {
			ListOriginalSet();
		}

		// The fuse button animates only when all three slots are filled.
		if(newCount >= 3) {
			BtnAni.SetStop(false);
		} else {
			BtnAni.SetStop(true);
		}
	}


	private int UnitSumRefCount() {
		int count = 0;

		for(int i = 0; i < RefUnitList.Count; i++) {
			if(RefUnitList[i].unitdata != null) {
				count++;
			}
		}

		return count;
	}


	/// <summary>
	/// 합성에 필요한 코인셋팅.
	/// </summary>
	private void SetPriceText() {
		// Example: units with sellPrice 100, 150 and one empty slot give Price 250.
		int price = 0;

		for(int i = 0; i < RefUnitList.Count; i++) {
			if(RefUnitList[i].unitdata != null) {
				price += RefUnitList[i].unitdata.sellPrice;
			}
		}

		Price = price;
		Price_Text.text = price.ToString();
	}

	/// <summary>
	/// 합성에 성공확률.
	/// </summary>
	private void SetSucccessPercent() {
		float percent = 0;

		bool percentMax = true;

		for(int i = 0; i < RefUnitList.Count; i++) {
			UnitData unit = RefUnitList[i].unitdata;

			if(unit != null) {
				// Each unit adds reinforce*3.3 + BreakLimit*10 + level*0.1 + 1. Example: reinforce
				// 2, BreakLimit 1, level 10 adds 6.6 + 10 + 1 + 1 = 18.6.
				percent += (unit.reinforce * 3.3f) + (unit.BreakLimit * 10) + (unit.level * 0.1f) + 1.0f;

				if(unit.CheckMaxReinfore == false) {
					percentMax = false;
				}
			} else {
				// An empty slot rules out the 100% case, so the override needs all slots filled
				// with fully reinforced units.
				percentMax = false;
			}
		}

		if(percentMax) {
			percent = 100.0f;
		}

		Percent_Text.text = string.Format(TextData.UnitUI[28], percent);
	}


	private void TouchRefSelect() {
		UnitData data = UnitUiManager.instance.SelectUnitData;

		ChangeSelectUnit(data);
	}

	private void TouchUnitSum() {
		// Checks run in this order: every slot filled, the same star grade for all, no party unit,
		// enough game money. Only then is confirmation asked.
		List<UnitData> list = new List<UnitData>();

		for(int i = 0; i < RefUnitList.Count; i++) {
			if(RefUnitList[i].unitdata == null) {
				PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[8]);
				return;
			}

			list.Add(RefUnitList[i].unitdata);
		}

		int starNum = 0;

		for(int i = 0; i < RefUnitList.Count; i++) {
			int compStarNum = RefUnitList[i].unitdata.starNum;

			// The first unit's starNum becomes the grade that the others must match.
			if(starNum == 0) {
				starNum = compStarNum;
			}

			if(starNum != compStarNum) {
				PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[5]);
				return;
			}

			if(UserMain.instance.isPartyUnit(RefUnitList[i].unitdata.unitIndex)) {
				PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[6]);
				return;
			}
		}

		
		// The fusion stops here when the player lacks Price in game money.
		if(UserMain.instance.checkPlayerPoint(MoneyType.Game, Price) == false) {
			return;
		}

		//합성 하시겠습니까? N
		//N, N, N
		string resultText = string.Format(TextData.UnitUI[16], list[0].UnitUiLevelName, list[1].UnitUiLevelName, list[2].UnitUiLevelName);

		PopupData pd = new PopupData(PopupType.Choise | PopupType.PointShow, TextData.UnitUI[15], resultText, new PopupResultDelegate(SumUnitPopResult));
		pd.pointType = MoneyType.Game;
		pd.point = Price;
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, pd);
	}

	/// <summary>
	/// 합성할시 서버에 보냄.
	/// </summary>
	/// <param name="popResult">Pop result.</param>
	/// <param name="param">Param.</param>
	private void SumUnitPopResult(PopResult popResult, object param) {
		if(popResult != PopResult.Yes) {
			return;
		}

		List<UnitData> sendData = new List<UnitData>();

		for(int i = 0; i < RefUnitList.Count; i++) {
			sendData.Add(RefUnitList[i].unitdata);
		}

		// Sends the slot units in slot order. ReceiveMonSumData handles the reply.
		NetManager.instance.SendUnitMonSnts(sendData, ReceiveMonSumData);
	}

	/// <summary>
	/// 서버에서 합성 결과 데이터 리시브.
	/// </summary>
	/// <param name="_data">Data.</param>
	private void ReceiveMonSumData(Dictionary<string, object> _data) {
		// A nonzero ResultCode shows a network alert and leaves the slots and the units as they
		// were.
		int resultCode = JsonDecode.toInt("ResultCode", _data);

		if(resultCode != 0) {
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.MonSnts, resultCode));
			return;
		}

		MissionManager.instance.AddMissionCntCheck(MissionType.Monster_Sum, 1);

		SoundManager.instance.playFxSound(SoundIndex.unit_start);


		// Read before the material units are deleted and the slots reset, so the new unit's grade
		// can be compared with the old one.
		int oldStar = RefUnitList[0].unitdata.starNum;

		for(int i = 0; i < RefUnitList.Count; i++) {
			UnitUiManager.instance.DeleteUnit(RefUnitList[i].unitdata);
		}

		UserMain.instance.set_EquipmentData(_data);

		// The server's gold value replaces the local amount rather than subtracting Price.
		long Gold = System.Convert.ToInt64(_data["Gold"]);
		UserMain.instance.updateSeverPoint(MoneyType.Game, Gold);

		int slot = JsonDecode.toInt("MonSlotIdx", _data);
		int unitIndex = JsonDecode.toInt("MonIdx", _data);
		// Builds the new unit from the slot index and unit index returned by the server.
		UnitData newUnit = new UnitData(slot, unitIndex, 1, 1);
		NetSockets.instance.CardBuyMessageSend(GatchaKIND.MONSTER_SUM, newUnit.starNum, newUnit.unitName);

		UserMain.instance.AddUnit(newUnit);

		UnitUiManager.instance.AddUnit(newUnit);
		UnitUiManager.instance.MoveScrollPos(newUnit);

		// Copied before ResetUnitRefData, which empties the slots that still hold the consumed
		// units.
		UnitSumResultUI.RefUnit = new UnitData[RefUnitList.Count];
		for(int i = 0; i < RefUnitList.Count; i++) {
			UnitSumResultUI.RefUnit[i] = RefUnitList[i].unitdata;
		}

		ResetUnitRefData();

		ChangeSelectUnit(null);

		SetPriceText();
		SetSucccessPercent();

		// GetFreshUnitUI reads this to show the new unit.
		GameData.selectUnitData = newUnit;

		// The title sprite depends on whether the fusion raised the star grade.
		if(oldStar < newUnit.starNum) {
			GetFreshUnitUI.TitleSpriteName = "Hero_37";
		} else {
			GetFreshUnitUI.TitleSpriteName =  "Hero_28";
		}

		//계속 합성
		UnitSumResultUI.NetxtUi = UI_InfoType.Unit_SumFreshInfoUI;
		
		// Closes this panel and the current UI, then opens the fusion result screen.
		TouchOutButton();
		UIManager.instance.Dismiss_UI();

		UIManager.instance.addUIMenu(UI_InfoType.Unit_SumResultUI, SoundIndex.menu_button_1);
	}


	/// <summary>
	/// 버튼 눌렀을시 유닛 체크확인.
	/// </summary>
	/// <param name="_unit">Unit.</param>
	public override void SetChoiceImageCheck(UnitData _unit) {
		// Shows the switch-style button (2) when the unit is already slotted, and the add-style
		// button (1) otherwise.
		base.SetChoiceImageCheck(_unit);
		
		for(int i = 0; i < RefUnitList.Count; i++) {
			if(RefUnitList[i].unitdata == _unit) {
				SetChoiceImage(2);
				return;
			}
		}

		SetChoiceImage(1);
	}


	/// <summary>
	/// 정렬 다시하기.
	/// </summary>
	private void ReListSort() {
		UnitData SelectUnitData = UnitUiManager.instance.SelectUnitData;

		List<UnitUiObjData> list = UnitUiManager.instance.GetUnitListObj();
		
		// The star filter follows the current list selection, not the slot contents.
		int starNum = SelectUnitData.starNum;

		// Entries with the selected star grade come first. Two entries of the same grade, or two
		// that both differ from it, keep the manager's default order.
		list.Sort(delegate(UnitUiObjData a, UnitUiObjData b) {
			UnitData aData = a.data;
			UnitData bData = b.data;

			if(aData.starNum == bData.starNum) {
				return UnitUiManager.instance.SortList(a, b);
			}

			if(aData.starNum == starNum) {
				return -1;
			}

			if(bData.starNum == starNum) {
				return 1;
			}

			return UnitUiManager.instance.SortList(a,b);
		});

		int count = 0;

		// Hides entries of other grades and counts the visible ones, so the scroll size fits only
		// the filtered list.
		for(int i = 0; i < list.Count; i++) {
			if(list[i].data.starNum != starNum) {
				list[i].SetActive(false);
			} else {
				list[i].SetActive(true);
				
				count++;
			}
		}

		UnitUiManager.instance.setListPosition();
		UnitUiManager.instance.SetScrollSize(count);
		UnitUiManager.instance.MoveScrollPos(SelectUnitData);
	}

	/// <summary>
	/// 리스트 원래 사이즈로
	/// </summary>
	private void ListOriginalSet() {
		List<UnitUiObjData> list = UnitUiManager.instance.GetUnitListObj();

		for(int i = 0; i < list.Count; i++) {
			list[i].SetActive(true);
		}

		// Restores the default order and the full scroll size after the star filter.
		UnitUiManager.instance.SortList();
		UnitUiManager.instance.setListPosition();
		UnitUiManager.instance.SetScrollSize(UnitUiManager.instance.GetUnitListObj().Count);
		UnitUiManager.instance.MoveScrollPos(UnitUiManager.instance.SelectUnitData);
	}



	private void TouchUnit_1() {
		// Outside replace mode, a slot touch scrolls the list to that slot's unit. In replace mode
		// it puts the selected unit into slot 0 and leaves replace mode.
		if(SumChoicFlag == false) {
			if(RefUnitList[0] != null) {
				UnitUiManager.instance.MoveScrollPos(RefUnitList[0].unitdata);
			}
		} else {
			SetRefUnitData(UnitUiManager.instance.SelectUnitData, 0);
			Show_Arrow(false);
		}

	}

	private void TouchUnit_2() {
		// Same as TouchUnit_1, for slot 1.
		if(SumChoicFlag == false) {
			if(RefUnitList[1] != null) {
				UnitUiManager.instance.MoveScrollPos(RefUnitList[1].unitdata);
			}
		} else {
			SetRefUnitData(UnitUiManager.instance.SelectUnitData, 1);
			Show_Arrow(false);
		}

	}

	private void TouchUnit_3() {
		// Same as TouchUnit_1, for slot 2.
		if(SumChoicFlag == false) {
			if(RefUnitList[2] != null) {
				UnitUiManager.instance.MoveScrollPos(RefUnitList[2].unitdata);
			}
		} else {
			SetRefUnitData(UnitUiManager.instance.SelectUnitData, 2);
			Show_Arrow(false);
		}

	}
	
}
