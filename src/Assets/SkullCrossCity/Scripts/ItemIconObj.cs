/*
 * Shows one equipment item as a tappable icon in a list. set_EquipmentData stores the item,
 * returns any previously held card texture and grade effect, then shows either the filled icon or
 * a placeholder and usually asks ImageManager for the card texture. imgLoadComdel builds the card
 * sprite from the loaded texture and calls an optional caller callback. A press followed by a
 * release on the list button clears the new marker and fires the click delegate. Selection is the
 * visibility of selectImg, pulsed every frame in outline mode, and imgName records the held
 * texture so it can be released later.
 */
using UnityEngine;

public class ItemIconObj : MonoBehaviour {
	public Transform mainTr;
	public tk2dSpriteFromTexture ItemCardImg;
	public tk2dTextMesh itemLevelText;
	public tk2dSprite itemUpgradeTextBackImg;
	public tk2dTextMesh itemUpgradeText;
	public tk2dSprite classBackImg;

	public GameObject emptyObj;
	
	public tk2dSprite selectImg;

	/// <summary>
	/// Scale of selectImg captured in Start; Update multiplies it by a factor between smallSize and
	/// bigSize.
	/// </summary>
	private Vector3 defaultSize;
	private float gapSize;
	private Transform selectImgTr;

	public tk2dUIItem m_ListItemBtn;
	public tk2dSlicedSprite unableImg;

	private Transform m_Trans;

	private bool m_bUnitItem;

	public tk2dSprite newIcon;
	private EquipmentType m_EquipType;	
	private int m_nPageNum;

	private EquipmentData m_ItemData;
	/// <summary>
	/// Path of the texture requested from ImageManager; non-null means a reference is held and must
	/// be released before another load or on teardown.
	/// </summary>
	private string imgName;
	
	/// <summary>
	/// Effect object created per item; it is destroyed whenever the item is replaced, cleared or
	/// released.
	/// </summary>
	private GameObject gradeEffect;

	private float bigSize = 1.1f;
	private float smallSize = 0.9f;
	private float aniSpeed = .7f;
	private CheckImgType checkImgType;

	/// <summary>
	/// Selection is read back from selectImg's active flag, so it reflects whatever set_SelectImg
	/// last applied.
	/// </summary>
	public bool bSelect {
		get { return selectImg.gameObject.activeSelf; }
	}
	
	public int pageNum {
		set { m_nPageNum = value; }
		get { return m_nPageNum; }
	}
	
	public EquipmentType equipType {
		get { return m_EquipType; }
	}
	
	public EquipmentData itemData {
		set { m_ItemData = value; }
		get { return m_ItemData; }
	}
	
	public bool bUnitItem {
		get { return m_bUnitItem; }
	}

	// Use this for initialization
	private void Awake () {
		m_Trans = transform;
	}

	private void Start () {
		m_ListItemBtn.OnDown += TouchDown;
		m_ListItemBtn.OnRelease += TouchUp;
		defaultSize = selectImg.transform.localScale;
		selectImgTr = selectImg.transform;
		// With 1.1 and 0.9 the gap is 0.2, so the outline pulses between 0.9 and 1.1 of its
		// default scale.
		gapSize = bigSize - smallSize;

		if (TutoManager.instance.TutoPlayCheck()) {
			// During the tutorial an OnClick also routes to ClickUI, alongside the press and
			// release pair.
			m_ListItemBtn.OnClick += TutoBtn;
		}
	}

	/// <summary>
	/// Loads the card only when no texture is held. A null item invokes the callback with null, so
	/// the caller is still notified.
	/// </summary>
	public void set_LoadImg() {
		if (imgName == null) {
			if (itemData == null) {
				imgLoadComdel(null);
			} else {
				imgName = TextData.EquipmentCardPath(itemData.tableID);
				ImageManager.instance.loadImage(imgName, imgLoadComdel);
			}
		}
	}

	/// <summary>
	/// Slots whose item fails the Raid or Normal filter swap to the placeholder; SortKind.All
	/// leaves every filled slot visible.
	/// </summary>
	public void set_SortKind(SortKind _sortKind) {
		if (itemData == null)
			return;


		emptyObj.SetActive(false);
		mainTr.gameObject.SetActive(true);
		if (gradeEffect != null) {
			gradeEffect.SetActive(true);
		}
		if (_sortKind == SortKind.All)
			return;

		if (_sortKind == SortKind.Raid) {
			if (!itemData.tableData.bRaidItem) {
				emptyObj.SetActive(true);
				mainTr.gameObject.SetActive(false);
				if (gradeEffect != null) {
					gradeEffect.SetActive(false);
				}
			}
		} else if (_sortKind == SortKind.Normal) {
			if (itemData.tableData.bRaidItem) {
				emptyObj.SetActive(true);
				mainTr.gameObject.SetActive(false);
				if (gradeEffect != null) {
					gradeEffect.SetActive(false);
				}
			}
		}
	}

	public void set_SelectImg(bool bSelect, CheckImgType _checkImgType = CheckImgType.OutLine) {
		// Sprite and scale are reassigned only when the indicator type changes.
		if (checkImgType != _checkImgType) {
			checkImgType = _checkImgType;
			string strImgName = null;
			switch (checkImgType) {
				case CheckImgType.OutLine:
					strImgName = "CommonIcon_cursor01";
					selectImg.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
					break;
				case CheckImgType.Check:
					strImgName = "CommonIcon_V";
					selectImg.transform.localScale = Vector3.one;
					break;
				case CheckImgType.SelectText:
					strImgName = "CommonIcon_25";
					selectImg.transform.localScale = Vector3.one;
					break;
			}
			selectImg.SetSprite(strImgName);
		}

		// A non-unit slot with no item cannot be selected, but deselecting always applies.
		if (bSelect && (!bUnitItem && itemData == null))
			return;
		selectImg.gameObject.SetActive(bSelect);
	}

	
	public void set_UnitLevel(int unitLevel) {
		if (itemData == null)
			return;
		// The level text is tinted when the unit's level is below the item's required level.
		if (unitLevel < itemData.tableData.requireLv) {
			itemLevelText.color = DefineClass.OverLevelColor;
		} else {
			itemLevelText.color = Color.white;
		}
	}

	public void refresh_Data() {
		Debug.Log("refresh_Data");
		// Reapplies the stored item, mode and click delegate; imgLoadComDel keeps its last value.
		set_EquipmentData(itemData, bUnitItem, del, equipType);
	}

	public void set_EquipmentData(EquipmentData data) {
		set_EquipmentData(data, true, null, EquipmentType.Max);
	}

	private ItemIconClickDel del = null;
	private ItemIconClickDel imgLoadComDel = null;

	public void set_EquipmentData(EquipmentData data, bool _bUnitItem, ItemIconClickDel _del, ItemIconClickDel _imgLoadComDel = null) {
		// A non-null callback here makes set_EquipmentData skip the card load, leaving it to a
		// later set_LoadImg call.
		imgLoadComDel = _imgLoadComDel;
		set_EquipmentData(data, _bUnitItem, _del, EquipmentType.Max);
	}

	/// <summary>
	/// Refreshes only the new marker and refine badge. An empty slot is reset to the placeholder
	/// and its texture released, returning false.
	/// </summary>
	public bool updateListItem() {
		if (m_ItemData == null) {
			m_ItemData = null;
			emptyObj.SetActive(true);
			mainTr.gameObject.SetActive(false);

			if (gradeEffect != null) {
				Destroy(gradeEffect);
			}

			if (imgName != null) {
				ImageManager.instance.releaseImage(imgName);
				if (ItemCardImg != null) {
					ItemCardImg.gameObject.SetActive(false);
					ItemCardImg.Clear();

				}
				imgName = null;
			}
			return false;
		}

		set_NewIcon(itemData.bNew);

		// RefCnt 0 hides the badge; RefCnt 3 shows "+3".
		if (itemData.RefCnt == 0) {
			itemUpgradeTextBackImg.gameObject.SetActive(false);
		} else {
			itemUpgradeTextBackImg.gameObject.SetActive(true);
			itemUpgradeText.text = "+" + itemData.RefCnt;
		}
		return true;
	}

	public void set_EquipmentData(EquipmentData data, bool _bUnitItem, ItemIconClickDel _del, EquipmentType _equipType) {
		m_EquipType = _equipType;
		m_ItemData = data;
		m_bUnitItem = _bUnitItem;
		del = _del;

		if (imgName != null) {
			ImageManager.instance.releaseImage(imgName);
			imgName = null;
		}

		if (gradeEffect != null) {
			Destroy(gradeEffect);
		}
		unableImg.gameObject.SetActive(false);
		// With no item, unit slots show nothing, while list slots show the empty placeholder.
		if (m_bUnitItem) {
			if (itemData == null) {
				mainTr.gameObject.SetActive(false);
				emptyObj.gameObject.SetActive(false);

				if (ItemCardImg != null) {
					ItemCardImg.gameObject.SetActive(false);
					ItemCardImg.Clear();
				}
				return;
			}
		} else {
			if (itemData == null) {
				mainTr.gameObject.SetActive(false);
				emptyObj.gameObject.SetActive(true);
				if (ItemCardImg != null) {
					ItemCardImg.gameObject.SetActive(false);
					ItemCardImg.Clear();
				}
				return;
			}
		}
		
		set_NewIcon(itemData.bNew);
		mainTr.gameObject.SetActive(true);
		emptyObj.gameObject.SetActive(false);

		// Without a deferred-load callback the card texture is requested immediately.
		if (imgLoadComDel == null) {
			imgName = TextData.EquipmentCardPath(itemData.tableID);
			ImageManager.instance.loadImage(imgName, imgLoadComdel);
		}
		
		string strClassName = null;
		// Raid items use a separate set of grade background sprites.
		if (itemData.tableData.bRaidItem) {
			strClassName = TextData.RaidItemGradeSpName((int)itemData.grade);
		} else {
			strClassName = TextData.ItemGradeSpName((int)itemData.grade);
		}
		classBackImg.SetSprite(strClassName);

		if (itemData.RefCnt == 0) {
			itemUpgradeTextBackImg.gameObject.SetActive(false);
		} else {
			itemUpgradeTextBackImg.gameObject.SetActive(true);

			itemUpgradeText.text = "+" + itemData.RefCnt;
		}

		itemLevelText.text = "L" + itemData.tableData.requireLv.ToString();

		// The effect is attached to this icon's transform.
		gradeEffect = EffectManager.instance.make_ItemGradeEffect(m_Trans, itemData.grade);
	}

	public void set_NewIcon(bool _bNew) {
		if (itemData != null) {
			// The flag is written back to the data so it persists across refreshes.
			itemData.bNew = _bNew;
		}

		if (newIcon != null) {
			newIcon.gameObject.SetActive(_bNew);
		}
	}

	void ClickUI() {
		set_NewIcon(false);
		if (del != null) {
			del(this);
		}
	}

	/// <summary>
	/// Set on press and consumed on release, so a release without a preceding press does nothing.
	/// </summary>
	public bool bPress;
	
	void TouchDown() {
		bPress = true;
	}

	void TouchUp() {
		if (bPress) {
			ClickUI();
			bPress = false;
		}
	}

	void TutoBtn() {
		ClickUI();
	}

	private void imgLoadComdel(string name) {
		// A null name means no texture, so no sprite is built, but the callback still runs.
		if (name != null) {
			ItemCardImg.gameObject.SetActive(true);
			ItemCardImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(name), tk2dBaseSprite.Anchor.MiddleCenter, m_Trans);
		}
		if (imgLoadComDel != null) {
			imgLoadComDel(this);
		}
	}

	private void OnDestroy() {
		Release();
	}

	public void Release () {
		if (imgName != null) {
			// The manager is checked for null because this also runs from OnDestroy.
			if (ImageManager.instance != null) {
				ImageManager.instance.releaseImage(imgName);
			}
			if (ItemCardImg != null) {
				ItemCardImg.Clear();
			}
			imgName = null;
		}

		if (gradeEffect != null) {
			Destroy(gradeEffect);
		}
	}

	void Update () {
		if (bSelect && checkImgType == CheckImgType.OutLine) {
			// Example: PingPong maps Time.time*0.7 into 0..0.2, so the factor cycles 0.9 to 1.1.
			float scale = smallSize + Mathf.PingPong(Time.time * aniSpeed, gapSize);
			selectImgTr.localScale = scale * defaultSize;
		}
	}

	public int starNum {
		get {
			// Empty slots report -1 grade and, below, level 999.
			if (itemData == null)
				return -1;
			return (int)itemData.grade;
		}
	}

	public int level {
		get {
			if (itemData == null)
				return 999;
			return itemData.tableData.requireLv;
		}
	}

	/// <summary>
	/// Toggles the check mark and keeps the item's membership in SellEnchantCubeIdxList in step
	/// with it.
	/// </summary>
	public void updateSellMark() {
		if (m_ItemData != null) {
			if (bSelect) {
				set_SelectImg(false, CheckImgType.Check);
				if (GameData.SellEnchantCubeIdxList.Contains(m_ItemData)) {
					GameData.SellEnchantCubeIdxList.Remove(m_ItemData);
				}
			} else {
				set_SelectImg(true, CheckImgType.Check);
				GameData.SellEnchantCubeIdxList.Add(m_ItemData);
			}
		}
	}
}
