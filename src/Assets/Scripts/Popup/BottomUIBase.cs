/*
 * Provides the shared base for the unit screen's bottom panels. It wires the out button, watches
 * UnitUiManager for selection changes, sets the look of the select icon button and the arrows, and
 * scrolls the tip text. It also keeps the check-mark sprites drawn over list entries, reusing old
 * ones where it can. Subclasses override ChoiceUnit, ChangeSelectUnit, SetChoiceImageCheck,
 * RefalshChoiceIcon and OutMenu to add their own slot logic. Init must run before the polling and
 * tip methods are used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 하단 버튼 표시 UI
/// </summary>
public class BottomUIBase : MonoBehaviour {
	

	public tk2dUIItem outBtn;

	/// <summary>
	/// Check-mark objects now placed on list entries. ChoiceImage rebuilds this list and
	/// DeleteAllSelectList destroys it.
	/// </summary>
	private List<GameObject> SelectImage = new List<GameObject>();

	/// <summary>
	/// Makes sure the out button handler is attached only once, however often Init runs.
	/// </summary>
	private bool InitFlag = false;

	/// <summary>
	/// The last selection seen, which lets CheckUnitSelectChange react only to a changed reference.
	/// </summary>
	private UnitData SelectCheckUnitData;


	public TextLabel TextTip;
	private Transform TipTextTrans;
	/// <summary>
	/// Left limit for the tip scroll. Zero means it has not been computed yet.
	/// </summary>
	private float TextMoveMaxX = 0;


	public List<GameObject> ArrowObjList;
	
	public CurrsorSizeMove BtnAni;


	private void Start() {
	}

	private void Update() {

	}


	/// <summary>
	/// Pages the init.
	/// </summary>
	public virtual void Init() {
		if(InitFlag == false) {
			InitFlag = true;

			outBtn.OnClick += TouchOutButton;
		}

		TutoManager.instance.AddTutoBtn(4, outBtn.gameObject);

		if(TipTextTrans == null && TextTip != null) {
			TipTextTrans = TextTip.transform;
		}

		// Takes the current selection as the baseline, so opening the panel does not trigger
		// ChangeSelectUnit right away.
		SelectCheckUnitData = UnitUiManager.instance.SelectUnitData;

		Show_SelectIcon(true);
	}


	public void CheckUnitSelectChange() {
		if(UnitUiManager.instance == null) {
			return;
		}

		if(SelectCheckUnitData == UnitUiManager.instance.SelectUnitData) {
			return;
		}

		SelectCheckUnitData = UnitUiManager.instance.SelectUnitData;

		ChangeSelectUnit(SelectCheckUnitData);
	}


	public virtual void ChangeSelectUnit(UnitData _unitData) {
		SetChoiceImageCheck(_unitData);
	}

	public virtual void ChoiceUnit(UnitData _unitData) {
		SetChoiceImageCheck(_unitData);
	}


	/// <summary>
	/// 아웃 버튼.
	/// </summary>
	public void TouchOutButton() {
		// Returns the screen to bottom menu 0 before OutMenu restores the icon and removes the
		// marks.
		UnitUiManager.instance.SelectBottomMenu(0);

		SoundManager.instance.playFxSound(SoundIndex.menu_button_1);

		OutMenu();
	}

	public virtual void OutMenu() {
		// The select icon stays visible only in icon list mode.
		if(UnitUiManager.listType == UnitListType.IconList) {
			Show_SelectIcon(true);
		} else {
			Show_SelectIcon(false);
		}

		UnitUiManager.instance.SelectIcon_Image.SetSprite("Button_117X67_00");
		UnitUiManager.instance.SelectIcon_Text.SetSprite("ButtonText_14");

		DeleteAllSelectList();
	}

	/// <summary>
	/// 살펴보기 표시 관리.
	/// </summary>
	/// <param name="_show">If set to <c>true</c> show.</param>
	public void Show_SelectIcon(bool _show) {
		UnitUiManager.instance.SelectIcon_Image.gameObject.SetActive(_show);
	}



	/// <summary>
	/// Has no effect here. Subclasses decide which SetChoiceImage state fits the unit.
	/// </summary>
	public virtual void SetChoiceImageCheck(UnitData _unit) {

	}

	/// <summary>
	///  ("ButtonText_14");
	///	 ("ButtonText_62");
	///  ("ButtonText_63");
	/// </summary>
	/// <param name="_add">If set to <c>true</c> add.</param>
	public void SetChoiceImage(int _add) {
		// 0 hides the button, 1 shows the add style, and any other value shows the switch style.
		if(_add == 0) {
			Show_SelectIcon(false);
			return;
		}

		UnitUiManager.instance.SelectIcon_Image.gameObject.SetActive(true);

		if(_add == 1) {
			UnitUiManager.instance.SelectIcon_Image.SetSprite("Button_117X67_00");
			
		} else {
			//선택 전환 버튼.
			UnitUiManager.instance.SelectIcon_Image.SetSprite("Button_117X87_03");
		}

		UnitUiManager.instance.SelectIcon_Text.SetSprite(SetChoiceSpriteName(_add == 1));
	}

	/// <summary>
	/// Called with true for the add state. Subclasses can override it to change the button text
	/// sprite.
	/// </summary>
	public virtual string SetChoiceSpriteName(bool _add) {
		return (_add) ? "ButtonText_62" : "ButtonText_63";
	}


	public virtual void Show_Arrow(bool _show) {
		if(ArrowObjList == null) {
			return;
		}

		for(int i = 0; i < ArrowObjList.Count; i++) {
			ArrowObjList[i].SetActive(_show);
		}
	}




	public void UpdateCheckTipBox() {
		if(TipTextTrans == null) {
			TipTextTrans = TextTip.transform;
		}

		// Computed once as -(text width + 40). Example: width 200 gives -240.
		if(TextMoveMaxX == 0) {
			TextMoveMaxX -= TextTip.GetWidthSize() + 40.0f;
		}

		// Moves the text left at 50 units per second. From 300 to -240 that takes 10.8 seconds
		// before it jumps back to x = 300.
		TipTextTrans.localPosition -= new Vector3(50.0f, 0.0f, 0.0f) * Time.deltaTime;

		if(TextMoveMaxX >= TipTextTrans.localPosition.x) {
			TipTextTrans.localPosition = new Vector3(300.0f, 0.0f, 0.0f);
		}
	}


	public virtual void RefalshChoiceIcon() {}


	/// <summary>
	/// 유닛 아이콘에 체크 이미지 넣기.
	/// </summary>
	/// <param name="_select">Select.</param>
	/// <param name="_subRef">Sub reference.</param>
	public void ChoiceImage(UnitUiSelectData _select, UnitUiSelectData _subRef) {
		// When both are the same entry, only one mark is placed.
		if(_select == _subRef) {
			ChoiceImage(_select);

			return;
		}

		List<UnitUiSelectData> selectList = new List<UnitUiSelectData>();

		selectList.Add(_select);
		selectList.Add(_subRef);
	
		ChoiceImage(selectList);
	}

	public void ChoiceImage(UnitUiSelectData _selectList) {
		List<UnitUiSelectData> selectList = new List<UnitUiSelectData>();

		selectList.Add(_selectList);
	
		ChoiceImage(selectList);
	}

	public void ChoiceImage(List<UnitIconObj> _selectList, string _imageName) {
		List<UnitUiSelectData> selectList = new List<UnitUiSelectData>();

		for(int i = 0; i < _selectList.Count; i++) {
			selectList.Add(new UnitUiSelectData(_selectList[i], _imageName));
		}

		ChoiceImage(selectList);
	}

	/// <summary>
	/// Replaces the current marks with one mark per entry whose icon holds a unit.
	/// </summary>
	public void ChoiceImage(List<UnitUiSelectData> _selectList) {
		//재사용 큐.
		Queue<GameObject> reusedQueue = new Queue<GameObject>();

		// Keeps as many old marks as there are valid entries and destroys the rest. Example: 3 old
		// marks and 2 valid entries means 2 are reused and 1 is destroyed.
		if(SelectImage.Count > 0) {
			int cnt = 0;

			for(int i = 0; i < _selectList.Count; i++) {
				UnitIconObj iconObj = _selectList[i].data;

				if(iconObj == null) {
					continue;
				}

				if(iconObj.unitdata == null) {
					continue;
				}

				cnt++;
			}

			for(int i = 0; i < SelectImage.Count; i++) {
				// Entries destroyed outside this list are skipped.
				if(SelectImage[i] == null) {
					continue;
				}

				if(cnt > reusedQueue.Count) {
					//재사용 개체 큐에 넣기.
					reusedQueue.Enqueue(SelectImage[i]);
				} else {
					Destroy(SelectImage[i]);
				}

			}
		}

		SelectImage.Clear();

		Vector3 pos = Vector3.zero;
		Vector3 size = Vector3.one;


		// Position and scale depend on the list layout.
		if(UnitUiManager.listType == UnitListType.IconList) {
			pos = new Vector3(0.0f, -177.0f, -500.0f);
			size = Vector3.one * 2.0f;
		} else {
			pos = new Vector3(0.0f, 0.0f, -30.0f);
			size = Vector3.one * 1.5f;
		}

		for(int i = 0; i < _selectList.Count; i++) {
			UnitIconObj iconObj = _selectList[i].data;

			if(iconObj == null) {
				continue;
			}

			if(iconObj.unitdata == null) {
				continue;
			}

			GameObject obj = null;

			//추가된 오브젝트 큐안에 있으면 큐에서 빼기.
			if(reusedQueue.Count > 0) {
				obj = reusedQueue.Dequeue();

			} else {
				//없으면 새로 추가.
				obj = CreateSelectIcon();
			}

			Transform selectTrans = obj.transform;

			// The mark is parented to the list object of the unit with the same unitIndex.
			selectTrans.parent = UnitUiManager.instance.GetUnitObj(iconObj.unitdata.unitIndex).Mark_Parent;
			selectTrans.localPosition = pos;
			selectTrans.localScale = size;

			// The caller's image name replaces the default sprite set in CreateSelectIcon.
			obj.GetComponent<tk2dSprite>().SetSprite(_selectList[i].ImageName);

			SelectImage.Add(obj);
		}
	}


	/// <summary>
	/// 하단 버튼 누를시 선택 이미지 지워줌,
	/// </summary>
	private void DeleteAllSelectList() {
		for(int i = 0; i < SelectImage.Count; i++) {
			Destroy(SelectImage[i]);
		}

		SelectImage.Clear();
	}

	/// <summary>
	/// 선택 이미지 오브젝트 생성.
	/// </summary>
	/// <returns>The select icon.</returns>
	private GameObject  CreateSelectIcon() {
		// New marks start with CommonIcon_25. ChoiceImage then sets the requested sprite.
		GameObject selectObj = Instantiate(UnitUiManager.instance.tkSpritePrefab) as GameObject;

		tk2dSprite objSprite = selectObj.GetComponent<tk2dSprite>();

		objSprite.SetSprite("CommonIcon_25");
		
		return selectObj;
	}


	public UnitIconObj CreatePrefab(Transform _parent) {
		GameObject iconObj = Instantiate(UnitUiManager.instance.UnitPrefab) as GameObject;

		// A null parent leaves the icon unparented at its prefab transform.
		if(_parent != null) {
			Transform iconTrans = iconObj.transform;

			iconTrans.parent = _parent;
			iconTrans.localPosition = Vector3.zero;
			iconTrans.localScale = Vector3.one;
		}

		return iconObj.GetComponent<UnitIconObj>();
	}
}


/// <summary>
/// Pairs a slot icon with the sprite name its mark should use.
/// </summary>
public class UnitUiSelectData {
	public UnitIconObj data;
	public string ImageName;

	public UnitUiSelectData(UnitIconObj _data, string _imageName) {
		data = _data;
		ImageName = _imageName;
	}
}
