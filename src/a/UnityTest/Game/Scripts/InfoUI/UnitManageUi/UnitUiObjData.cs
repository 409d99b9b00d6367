/*
 * Wraps one unit's entry in the unit management list, shown either as a 3D model item or as a 2D
 * icon. SetIconType picks the form and instantiates its object once, and pos, transform,
 * gameobject and Mark_Parent then resolve to the object of that form. SetMovePos snaps on a form's
 * first call and tweens afterwards. On the icon form a press records position and time, and the
 * release decides between selecting the unit and opening its info popup. Remove destroys the
 * objects and resets the load and first-move flags, so the next load and move start fresh.
 */
using UnityEngine;

public class UnitUiObjData {
	bool m_IsActive = true;
	public bool IsActive {
		get { return m_IsActive; }
	}
	/// <summary>
	/// FirstMoveFlag covers the model form and IconMoveFlag the icon form; each stays true until
	/// that form's first SetMovePos.
	/// </summary>
	bool FirstMoveFlag = true;
	bool IconMoveFlag = true;
	public UnitData data;
	
	public UnitItemUI ModelUiData;
	bool is3DLoadFlag = false;
	public UnitIconObj IconUiData;
	bool IsIconLoadFlag = false;
	
	UnitListType type;
	
	GameObject m_pListItem;
	Transform m_pListTrans;
	UnitItemType m_uiItemType;
	
	/// <summary>
	/// Set by TouchIconDown and read by TouchIconObject; a DragMoveSize of 0 means no press is
	/// pending.
	/// </summary>
	System.DateTime UpTimer;
	float DragMoveSize = 0;
	
	public UnitUiObjData(UnitItemType unitItemType, GameObject listItemPrefab, Transform listParent) {
		m_uiItemType = unitItemType;
		m_pListItem = listItemPrefab;
		m_pListTrans = listParent;
	}
	
	public Transform pos {
		get {
			if (type == UnitListType.ModelList) {
				return ModelUiData.transform;
			} else {
				return IconUiData.transform;
			}
		}
	}
	
	public GameObject gameobject {
		get {
			if (type == UnitListType.ModelList) {
				return ModelUiData.gameObject;
			} else {
				return IconUiData.gameObject;
			}
		}
	}
	public Transform transform {
		get {
			if (type == UnitListType.ModelList) {
				return ModelUiData.transform;
			} else {
				return IconUiData.transform;
			}
		}
	}
	
	public Transform Mark_Parent {
		get {
			if (type == UnitListType.ModelList) {
				return ModelUiData.Name_Trans;
			} else {
				return IconUiData.transform;
			}
		}
	}
	
	public void SetActive(bool _show) {
		m_IsActive = _show;
		if (ModelUiData != null) {
			ModelUiData.gameObject.SetActive(_show);
		}
		if (IconUiData != null) {
			IconUiData.gameObject.SetActive(_show);
		}
	}
	
	public void Remove() {
		if (ModelUiData != null) {
			GameObject.Destroy(ModelUiData.gameObject);
			is3DLoadFlag = false;
			FirstMoveFlag = true;
		}
		if (IconUiData != null) {
			GameObject.Destroy(IconUiData.gameObject);
			IsIconLoadFlag = false;
			IconMoveFlag = true;
		}
	}
	
	public void SetUnitDataInfo() {
		if (ModelUiData != null) {
			ModelUiData.SetUnitDataInfo();
		}
		if (IconUiData != null) {
			IconUiData.SetUnit(m_uiItemType, data, false);
		}
	}
	
	public void SelectUnit(bool _select) {
		if (ModelUiData != null) {
			ModelUiData.SelectUnit( _select );
		}
	}
	
	public void SetMovePos(Vector3 _pos) {
		if (type == UnitListType.ModelList) {
			if(FirstMoveFlag) {
				FirstMoveFlag = false;
				pos.localPosition = _pos;
			}else{
				// Facing follows the horizontal direction. At x 200 with a target of x 100 the
				// model turns to 90 degrees and runs, and the tween callback turns it back to 0
				// and idles on arrival. Equal x skips the turn and RUN but still tweens.
				GameObject _UnitObject = ModelUiData.UnitModel;
				float _Rotate;
				Vector3 _vec = transform.localPosition;
				_Rotate = _vec.x;
				if(_Rotate > _pos.x) {
					TransAni.Rotate(_UnitObject).set(new Vector3(0, 90, 0), 0.4f);
					ModelUiData.AniPlay(AniState.RUN);
				}else if(_Rotate < _pos.x) {
					TransAni.Rotate(_UnitObject).set(new Vector3(0, -90, 0), 0.4f);
					ModelUiData.AniPlay(AniState.RUN);
				}
				TransAni.position(gameobject).set(_pos, 1f, delegate(Trans _trans) {
					TransAni.Rotate(_UnitObject).set(Vector3.zero, 0.4f);
					ModelUiData.AniPlay(AniState.IDLE);
				});
			}
		}else{
			if(IconMoveFlag) {
				IconMoveFlag = false;
				pos.localPosition = _pos;
			}else{
				// Icons move in two legs: x over 0.3 s, then y over 0.2 s from the completion
				// callback. The delegate captures _nowPos, so setting its y there targets the
				// final position.
				Vector3 _nowPos = pos.localPosition;
				_nowPos.x = _pos.x;
				TransAni.position(gameobject).set(_nowPos, 0.3f, delegate(Trans _trans) {
					_nowPos.y = _pos.y;
					TransAni.position(gameobject).set(_nowPos, 0.2f);
				});
			}
		}
	}

	public void SetIconType(UnitListType _type) {
		type = _type;
		if (_type == UnitListType.ModelList) {
			Load3DUnitObject();
		}else{
			LoadUnitObject();
		}
	}
	
	public void Load3DUnitObject() {
		if(is3DLoadFlag) return;
		is3DLoadFlag = true;
		GameObject _obj = GameObject.Instantiate(m_pListItem) as GameObject;
		_obj.transform.parent = m_pListTrans;
		
		UnitItemUI _ui = _obj.GetComponent<UnitItemUI>();
		_ui.SetUnitData(data, m_uiItemType);
		
		ModelUiData = _ui;
		if (!IsActive) {
			_obj.SetActive(false);
		}
	}
	
	void LoadUnitObject() {
		if(IsIconLoadFlag) return;
		IsIconLoadFlag = true;
		// Prefab and parent come from the UnitUiManager singleton, not the constructor. Setting
		// the parent keeps the world transform, so local scale is reset to one afterwards.
		GameObject _obj = GameObject.Instantiate(UnitUiManager.instance.UnitPrefab) as GameObject;
		Transform trans = _obj.transform;
		trans.parent = UnitUiManager.instance.IconListParent;
		trans.transform.localScale = Vector3.one;
		
		UnitIconObj _ui = _obj.GetComponent<UnitIconObj>();
		_ui.SetUnit(m_uiItemType, data, false);
		_ui.SetNewImage();
		
		// Presses on child objects count for this collider; OnDown starts a tap and OnRelease
		// finishes it.
		tk2dUIItem _colider = _ui.AddColider();
		_colider.registerPressFromChildren = true;
		_colider.InternalSetIsChildOfAnotherUIItem(true);
		_colider.OnRelease += TouchIconObject;
		_colider.OnDown += TouchIconDown;
		
		IconUiData = _ui;
		if (!IsActive) {
			_obj.SetActive(false);
		}
	}
	
	public void DrawRePartyCheck() {
		if (ModelUiData != null) {
			ModelUiData.SetPartyImage();
		}
		if (IconUiData != null) {
			IconUiData.SetPartyImage();
		}
	}
	
	void TouchIconObject() {
		// A release is ignored if the pointer moved over 50 pixels horizontally; pressed at x 300
		// and released at 340 gives 40 and counts. A hold of 0.5 s or more opens this unit's info
		// popup.
		if (DragMoveSize == 0) return;
		float _size = Mathf.Abs(DragMoveSize - Input.mousePosition.x);
		DragMoveSize = 0;
		if (_size > 50) return;
		if ((System.DateTime.Now - UpTimer).TotalSeconds >= 0.5f) {
			GameData.selectUnitData = data;
			UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoPopup, SoundIndex.menu_button_1);
		} else {
			// A short tap on an unselected unit selects it; on the selected unit it opens the
			// popup unless SelectUnitBottomMenuPass returns true.
			if (UnitUiManager.instance.SelectUnitData != data) {
				UnitUiManager.instance.SetUnitSelect(data);
				UnitUiManager.instance.SelectUnitBottomChoiceCheck( data );
			} else {
				if (UnitUiManager.instance.SelectUnitBottomMenuPass( data )) {
				} else {
					GameData.selectUnitData = data;
					UIManager.instance.addUIMenu(UI_InfoType.Unit_InfoPopup, SoundIndex.menu_button_1);
				}
			}
		}
	}
	void TouchIconDown() {
		DragMoveSize = Input.mousePosition.x;
		UpTimer = System.DateTime.Now;
	}
}
