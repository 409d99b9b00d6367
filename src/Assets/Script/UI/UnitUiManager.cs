/*
 * Drives a unit-management screen that shows the player's units either as a horizontally scrolled
 * row of 3D models or as 15-per-page icon grids, keeps one unit selected, and routes actions on it
 * (sell, level-up, evolution, limit break, skill up, combine, enchant, party) to popups, network
 * calls or slide-in bottom panels. BringIn restores the saved list type, syncs the visual list
 * with UserMain's unit dictionary, builds it once, selects a unit and wires the bottom buttons.
 * Each Update recenters the model row on the nearest unit, loads at most one pending model or
 * icon, and follows progress-bar drags. SelectItemUi is the shared selection that nearly every
 * path reads through SelectUnitData; UnitListObj holds one UI entry per unit, in sorted order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Registered in the static instance while open (set in BringIn, cleared in backPopUp), so other
/// code should check it for null before use.
/// </summary>
public class UnitUiManager : UIBase
{
  /// <summary>
  /// Phases of the automatic recentering in CentMoveRePosition: NONE while touched, FIND while
  /// waiting for scrolling to settle, MOVE while easing to the target, END when finished or when a
  /// direct jump suppresses it.
  /// </summary>
  enum CenterState
  {
    NONE, FIND, MOVE, END
  };

  /// <summary>
  /// Snapshot of the unit taken when the sell popup opens, so the confirm callback and the server
  /// reply act on that unit even if the selection changes meanwhile.
  /// </summary>
  private UnitData SellUnitData;
  /// <summary>
  /// Snapshot of the unit taken when level-up is requested, used by the popup callback and the
  /// server reply in the same way as SellUnitData.
  /// </summary>
  private UnitData RandLevelUpData;

  [HideInInspector]
  public static UnitUiManager instance;

  /// <summary>
  /// When set, the next BringIn selects this unit instead of index 0 and then clears it; the
  /// level-up reply sets it so the screen returns focused on that unit.
  /// </summary>
  public static UnitData ComeBackFocus = null;

  #region Inspecter

  //***********************************************************

  public UnitUiObjData SelectItemUi;

  //******** top Ui ***********************************************

  public tk2dUIItem unitBookBtn;

  public GameObject ItemPrefab;
  public GameObject UnitPrefab;
  public GameObject tkSpritePrefab;
  public GameObject TouchBlock;

  public TextMesh SelectUnitName;
  public tk2dSprite AttIcon_Sprite;
  public TextMesh Level_Text;
  public TextMesh Exp_Text;
  public tk2dClippedSprite ExpGageClipped;

  /// <summary>
  /// Six equipment icons created by TopInit and indexed by equipment itemType, so itemType must
  /// stay in 0..5.
  /// </summary>
  private List<ItemIconObj> ItemObjList;

  public TextMesh UnitCountText;

  public Transform ItemListParent;

  //******** top Ui ***********************************************

  //********* Item list Sort Obj *******************************
  public tk2dUIItem ListTypeChangeBtn;
  public tk2dSprite ListTypeImage;
  public tk2dUIItem[] SortButton;

  public GameObject SortCurrsorImg;
  public GameObject SortSelectObject;

  public TextMesh classSortText;
  public TextMesh lvSortText;
  //********* Item list Sort Obj *******************************

  public static UnitListType listType = UnitListType.ModelList;

  /// <summary>
  /// Active sort key; tapping the same key again flips that key's direction flag instead of
  /// changing keys.
  /// </summary>
  UnitSortKind SortKind;
  UnitListState state;

  #region UnitModelList
  public tk2dUIItem UnitBoxUpgradeBtn;
  public Transform ProgressBarTrans;
  public tk2dUIItem ProgressTouch;

  public tk2dUIScrollableArea ScrollList;
  public GameObject UnitListItemPrefab;

  /// <summary>
  /// Entry count the model scroll was last sized for; scroll values in 0..1 are mapped to list
  /// indices through it.
  /// </summary>
  int UnitModelListCount;
  /// <summary>
  /// One entry per owned unit, kept in display order by SortList; positions, selection and paging
  /// all use indices into this list.
  /// </summary>
  List<UnitUiObjData> UnitListObj = new List<UnitUiObjData>();
  #endregion

  #region UnitSprite List

  public GameObject ModelActiveObj;// 3D Model List
  public Transform ListParent;

  public Transform IconListManObj; //Icon List
  public Transform IconListParent;
  public tk2dUIScrollableArea IconListArea;
  public GameObject ListSelectIcon;  //Character selection bar

  public GameObject ListSelect_Sprite;

  public tk2dSlicedSprite SelectIcon_Image;
  public tk2dSprite SelectIcon_Text;
  public tk2dUIItem ListDragEvent;
  public TextMesh PageText;

  #endregion

  #region Stat/// /// /// //Top

  public tk2dUIItem MenuOutBtn;

  public tk2dUIItem ItemMenuMoveBtn; // Equipment
  //***** bottom ****************************************
  public tk2dUIItem UnitSellBtn;
  public tk2dUIItem LevelBtn;

  //***** UI ****************************
  private GameObject[] BottomUiObject = new GameObject[8];
  /// <summary>
  /// Recomputed by TouchBuyInventory before the popup opens and reused by buyInventoryResult to
  /// check the player can pay.
  /// </summary>
  private int UnitInvenPrice = 10;

  public tk2dUIItem[] BottomMenuTouch;
  #endregion
  #endregion

  /// <summary>
  /// Time of the last accepted list-type toggle, used for a 500 ms debounce.
  /// </summary>
  DateTime TypeTouchTimer = DateTime.Now;

  #region BottomMenu
  /// <summary>
  /// Index of the bottom panel showing; 2 and 4 suppress scroll resizing and model culling.
  /// </summary>
  int NowBottomUIIndex;

  public GameObject[] BottomUiPrefab;
  public Transform BottomParent;
  public GameObject SelectBottomObj;
  public BottomUIBase SelectUiBase;

  /// <summary>
  /// Activates the default panel and subscribes the bottom buttons; the null check on slot 0 keeps
  /// repeated BringIn calls from adding the same handlers twice.
  /// </summary>
  void BottomInit()
  {
    // Part Setting (OnAnimationPos)
    SelectBottomObj.SetActive(true);

    if (BottomUiObject[0] == null)
    {
      BottomUiObject[0] = SelectBottomObj;

      BottomMenuTouch[0].OnClick += TouchEvolution;
      BottomMenuTouch[1].OnClick += TouchMaxUnitUp;
      BottomMenuTouch[2].OnClick += TouchSkillUp;
      BottomMenuTouch[3].OnClick += TouchSumUnit;
      BottomMenuTouch[4].OnClick += TouchUnitEnchant;
      BottomMenuTouch[5].OnClick += TouchPartySetting;

      // Tutorial setting
      TutoManager.instance.AddTutoBtn(2, BottomMenuTouch[5].gameObject); // Set the party unit
      TutoManager.instance.AddTutoBtn(14, BottomMenuTouch[0].gameObject); // Evolution
      TutoManager.instance.AddTutoBtn(15, BottomMenuTouch[1].gameObject); // Maximum development
      TutoManager.instance.AddTutoBtn(16, BottomMenuTouch[2].gameObject); // Strengthen reinforced
      TutoManager.instance.AddTutoBtn(17, BottomMenuTouch[3].gameObject); // Detonation
      TutoManager.instance.AddTutoBtn(18, BottomMenuTouch[4].gameObject); // Refined equipment

      ItemMenuMoveBtn.OnClick += TouchItemMenuMove;

    }
  }

  /// <summary>
  /// Leaves the screen: saves the list type and clears new flags via UiExit, then returns to a
  /// previously stacked UI if there is one, otherwise opens the lobby menu.
  /// </summary>
  void TouchMenuOut()
  {
    UiExit();

    UIManager.instance.release_UI(SoundIndex.menu_button_1);

    if (!UIManager.instance.BringIn_Check())
      UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
    else
      UIManager.instance.BringIn_UI();
  }

  /// <summary>
  /// Hands the selected unit to the equipment screen through GameData.selectUnitData before
  /// swapping menus.
  /// </summary>
  void TouchItemMenuMove()
  {
    UiExit();

    GameData.selectUnitData = SelectUnitData;
    UIManager.instance.Dismiss_UI();
    UIManager.instance.addUIMenu(UI_InfoType.Item_SetUnit, SoundIndex.menu_button_1);
  }

  /// <summary>
  /// Creates a bottom panel on first request and caches it; new panels start at y -500, below view,
  /// so SelectBottomMenu can slide them up.
  /// </summary>
  GameObject GetBottomMenu(int _index)
  {
    if (BottomUiObject[_index] == null)
    {
      GameObject _newObj = Instantiate(BottomUiPrefab[_index]) as GameObject;
      Transform _newTrans = _newObj.transform;

      _newTrans.parent = BottomParent;
      // Touch off place
      _newTrans.localPosition = new Vector3(0, -500f, 0);
      _newTrans.localScale = Vector3.one;

      BottomUiObject[_index] = _newObj;
    }

    return BottomUiObject[_index];
  }

  /// <summary>
  /// Swaps the visible bottom panel: the old one slides to y -500 over 0.3 s and is deactivated
  /// when the move ends, while the new one is activated, slides to the origin and gets Init.
  /// Choosing the panel already shown does nothing.
  /// </summary>
  public void SelectBottomMenu(int _index)
  {
    // UI selection when an index is not selected. If this value is unconditionally fixed by another branch, this function is not called.
    // Default 0 is empty, so an exception is made for this.
    if (_index != 4 && _index != 6 && _index != 0 && SelectUnitData == null)
    {
      switch (_index)
      {
        case 5:
          PopUpManager.instance.addAlertPopDialog(TextData.GlovalText[28]);
          break;
      }
      return;
    }

    GameObject _newBottomUi = GetBottomMenu(_index);

    if (_newBottomUi == SelectBottomObj)
      return;

    TransAni.position(SelectBottomObj.gameObject).set(new Vector3(0, -500f, 0), 0.3f, OffMoveEndDeleage);
    _newBottomUi.SetActive(true);
    TransAni.position(_newBottomUi.gameObject).set(Vector3.zero, 0.3f);

    SelectUiBase = _newBottomUi.GetComponent<BottomUIBase>();
    NowBottomUIIndex = _index;

    if (SelectUiBase != null)
      SelectUiBase.Init();

    SelectBottomObj = _newBottomUi;
  }

  /// <summary>
  /// Forwards a unit tap to the open bottom panel; returns false when none is set so the caller can
  /// handle the tap itself.
  /// </summary>
  public bool SelectUnitBottomMenuPass(UnitData _select)
  {
    if (SelectUiBase == null)
      return false;

    SelectUiBase.ChoiceUnit(_select);
    return true;
  }

  public void SelectUnitBottomChoiceCheck(UnitData _select)
  {
    if (SelectUiBase == null)
      return;

    SelectUiBase.SetChoiceImageCheck(_select);
  }

  /// <summary>
  /// Completion callback of the slide-out, hiding the panel once it is off screen.
  /// </summary>
  void OffMoveEndDeleage(Trans _trans)
  {
    _trans.Obj.SetActive(false);
  }

  #region BottomMenu Touch
  /// <summary>
  /// Each touch handler below checks its own precondition on the selected unit and shows an alert
  /// instead of acting when it fails; they assume a unit is selected.
  /// </summary>
  void TouchEvolution()
  {
    if (!SelectUnitData.isEvolution)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.PopUpText[17]);
      return;
    }

    UnitEvolutionUi.ReceiveUnitUi = SelectUnitData;

    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
    UIManager.instance.Dismiss_UI();
    UIManager.instance.addUIMenu(UI_InfoType.Unit_EvolutionUI, SoundIndex.menu_button_1);
  }

  /// <summary>
  /// Limit break requires a Normal unit with BreakLimit below 3 and another owned unit of the same
  /// group and star count.
  /// </summary>
  void TouchMaxUnitUp()
  {
    if (SelectUnitData.unitType != UnitType.Normal)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[22]);
      return;
    }

    if (SelectUnitData.BreakLimit >= 3)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[19]);
      return;
    }

    int _count = 0;
    Dictionary<int, UnitData> _unitList = UserMain.instance.get_UnitDataDic();
    int _groupID = SelectUnitData.groubID;
    int _startNum = SelectUnitData.starNum;

    foreach (KeyValuePair<int, UnitData> _item in _unitList)
    {
      // same group id and star
      if (_groupID == _item.Value.groubID
        && _startNum == _item.Value.starNum)
      {
        _count++;
      }
    }

    // The count includes the selected unit itself, so below 2 means no other matching unit exists.
    if (_count < 2)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[9]);
      return;
    }

    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
    SelectBottomMenu(2);
  }

  void TouchSkillUp()
  {
    if (SelectUnitData.unitType != UnitType.Normal)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[23]);
      return;
    }

    // Skill level 5 is the cap checked here; at 5 or more the panel is refused.
    if (SelectUnitData.skillLevel >= 5)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[20]);
      return;
    }

    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
    SelectBottomMenu(3);
  }

  void TouchSumUnit()
  {
    // Party members cannot be combined, so the panel stays closed for them.
    if (UserMain.instance.isPartyUnit(SelectUnitData.unitIndex))
    {
      // In progress
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[12]);
      return;
    }

    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
    SelectBottomMenu(4);
  }

  void TouchUnitEnchant()
  {
    // Can not strengthen
    if (SelectUnitData.CheckMaxReinfore)
    {
      PopUpManager.instance.addAlertPopDialog(String.Format(TextData.UnitUI[18], SelectUnitData.starNum, SelectUnitData.MaxReinfore));
      return;
    }

    if (SelectUnitData.unitType != UnitType.Normal)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[35]);
      return;
    }

    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
    SelectBottomMenu(5);
  }

  void TouchPartySetting()
  {
    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
    SelectBottomMenu(6);
  }
  #endregion
  #endregion

  #region TOperation
  #region Unit list

  public List<UnitUiObjData> GetUnitListObj() { return UnitListObj; }

  #region drawing
  /// <summary>
  /// Builds the entries only on the first open; later opens keep the existing ones, which
  /// DataAndObjectListCheck and AddUnit/DeleteUnit keep in sync.
  /// </summary>
  void DrawCharList()
  {
    if (UnitListObj.Count > 0)
      // After the start has been initialized, it will initialize only within the function.
      return;

    UnitListObj.Clear();

    // unit
    Dictionary<int, UnitData> _unitDataDic = UserMain.instance.get_UnitDataDic();

    foreach (KeyValuePair<int, UnitData> _keyValue in _unitDataDic)
      AddUnitObject(_keyValue.Value);

    SortList();

    setListPosition();
  }

  #endregion

  #region Unit position
  /// <summary>
  /// Places every entry for the current list type. Model list: one row at y -203, 300 apart
  /// starting at x 300 (index 2 is at x 900).
  /// </summary>
  public void setListPosition()
  {
    if (listType == UnitListType.ModelList)
    {
      for (int i = 0; i < UnitListObj.Count; i++)
      {
        const float Move_Xsize = 300;
        float xpos = Move_Xsize + Move_Xsize * i;
        float ypos = -203;

        Vector3 _movePos = new Vector3(xpos,
                                        ypos, 0);
        UnitListObj[i].SetMovePos(_movePos);
      }

      SetScrollSize();
    }
    else
    {
      // Icon list: 15 per page in 5 columns by 3 rows, 120 apart, pages 670 apart. Index 17 is
      // page 1, slot 2, giving x 70 + 240 + 670 = 980 and y 152; index 7 gives x 310, y 32.
      for (int i = 0; i < UnitListObj.Count; i++)
      {
        var _count = (int)(i % 15);
        var _txtPosX = 70.0f + ((float)(_count % 5.0f) * 120.0f) + ((float)((int)(i / 15.0f)) * 670.0f);
        var _txtPosY = 152.0f + ((float)(_count / 5) * (-120.0f));
        var _pos = new Vector3(_txtPosX, _txtPosY, -1);
        UnitListObj[i].SetMovePos(_pos);
      }
    }
  }

  /// <summary>
  /// Resizes the model scroll to the list unless bottom panel 2 or 4 is open, in which case the
  /// length is left unchanged.
  /// </summary>
  public void SetScrollSize()
  {
    if (NowBottomUIIndex != 2 && NowBottomUIIndex != 4)
      SetScrollSize(UnitListObj.Count);
  }

  /// <summary>
  /// Content length is one 300-wide slot per entry plus one slot of padding, so 4 entries give
  /// 1500.
  /// </summary>
  public void SetScrollSize(int _count)
  {
    UnitModelListCount = _count;

    ScrollList.ContentLength = 300 * _count + 300;
  }

  /// <summary>
  /// Shifts the scroll area slightly with the value (0 gives x -279, 1 gives -320) and, in model
  /// mode, limits active models around the index at that fraction, e.g. value 0.5 with 10 entries
  /// centers on index 5.
  /// </summary>
  void SetUnitScrollValue(float _value)
  {
    ScrollList.transform.localPosition = new Vector3(-279f + -41f * _value, -18f, 0);
    ScrollList.Value = _value;

    if (listType == UnitListType.ModelList)
    {
      int _index = (int)(_value * UnitModelListCount);
      SetListSpeedUpActive(_index);
    }
  }

  void SetListType(UnitListType _type)
  {
    SetListType(_type, false);
  }

  /// <summary>
  /// The init flag forces a full refresh even when the type is unchanged, as BringIn needs. Every
  /// entry is switched, the matching view is shown, positions and marker are refreshed, and the
  /// scroll jumps to the selected unit.
  /// </summary>
  void SetListType(UnitListType _type, bool _init)
  {
    if (listType == _type && !_init)
      return;

    for (int i = 0; i < UnitListObj.Count; i++)
      UnitListObj[i].SetIconType(_type);

    listType = _type;

    IconListManObj.gameObject.SetActive(_type == UnitListType.IconList);
    ModelActiveObj.SetActive(_type == UnitListType.ModelList);

    setListPosition();

    RefreshIconSelect(SelectUnitData);
    SelectIcon_Image.gameObject.SetActive(_type == UnitListType.IconList);
    if (_type == UnitListType.ModelList)
      ListTypeImage.SetSprite("Hero_00");
    else
      ListTypeImage.SetSprite("Hero_01");

    // An open bottom panel redraws its choice marks for the new view, except during init.
    if (!_init && SelectBottomObj != null)
    {
      var baseUI = SelectBottomObj.GetComponent<BottomUIBase>();
      if (baseUI != null)
        baseUI.RefalshChoiceIcon();
    }

    MoveScrollPos(SelectUnitData);

    SelectIcon_Image.transform.localPosition = (_type == UnitListType.IconList) ? new Vector3(-2.0f, -30.0f, -70.0f)
                                                                                : new Vector3(-2.0f, 150.0f, -70.0f);

    ListSelect_Sprite.SetActive(_type == UnitListType.IconList);

    // Entering model mode drops the selection; ListCenterUnitCheck picks the unit at the scroll
    // center on the next Update. Icon mode refreshes the page numbers instead.
    if (_type == UnitListType.ModelList)
      SelectItemUi = null;
    else
      DrawPageText();
  }

  /// <summary>
  /// Moves the shared selection marker under the entry showing this unit; null or a unit with no
  /// entry leaves the marker where it is.
  /// </summary>
  public void RefreshIconSelect(UnitData _unit)
  {
    if (_unit == null)
      return;

    if (ListSelectIcon == null)
    {
      Debug.LogError("ListSelectIcon == NULL ERROR");
      return;
    }

    for (int i = 0; i < UnitListObj.Count; i++)
    {
      if (_unit == UnitListObj[i].data)
      {
        ListSelectIcon.transform.parent = UnitListObj[i].pos;
        ListSelectIcon.transform.localPosition = new Vector3(0, 0, -10);
        ListSelectIcon.SetActive(true);

        break;
      }
    }
  }

  #endregion

  #region Sort

  /// <summary>
  /// Per-key direction flags: false sorts descending, true ascending; each key keeps its own flag
  /// when switching keys.
  /// </summary>
  bool LevelSortFlag;
  bool StarSortFlag;

  void TouchLevelSort()
  {
    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
    TransAni.position(SortSelectObject).set(new Vector3(0, 0, 0), 0.2f);
    SetSort(UnitSortKind.Level);
    setListPosition();
  }

  void TouchStarNumSort()
  {
    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);
    TransAni.position(SortSelectObject).set(new Vector3(85f, 0, 0), 0.2f);
    SetSort(UnitSortKind.StarCnt);
    setListPosition();
  }

  /// <summary>
  /// Switching to a new key keeps that key's last direction; repeating the current key flips it.
  /// The cursor image turns 180 degrees when ascending.
  /// </summary>
  void SetSort(UnitSortKind _kind)
  {
    if (_kind == SortKind)
    {
      if (_kind == UnitSortKind.StarCnt)
        StarSortFlag = !StarSortFlag;
      else
        LevelSortFlag = !LevelSortFlag;
    }

    if (_kind == UnitSortKind.StarCnt)
      TransAni.Rotate(SortCurrsorImg).set((StarSortFlag) ? new Vector3(180, 0, 0) : Vector3.zero, 0.2f);
    else
      TransAni.Rotate(SortCurrsorImg).set((LevelSortFlag) ? new Vector3(180, 0, 0) : Vector3.zero, 0.2f);

    SortKind = _kind;

    SortList();
  }

  // Corresponding to the sorting of bulk consumption to link with character sorting. It is MyUnit only, so MyUnit will control the functionality.
  public void SortList()
  {
    if (SortKind == UnitSortKind.Level)
      UnitListObj.Sort(SortLevel);
    else
      UnitListObj.Sort(SortStartNum);
  }

  /// <summary>
  /// Single comparer entry point for other code, applying the same rules as the active list sort.
  /// </summary>
  public int SortList(UnitUiObjData _a, UnitUiObjData _b)
  {
    if (SortKind == UnitSortKind.Level)
      return SortLevel(_a, _b);
    else
      return SortStartNum(_a, _b);
  }

  /// <summary>
  /// Order: party members first, then newly obtained, then level (descending unless LevelSortFlag).
  /// Equal levels fall back to star count then unit index, both descending and unaffected by the
  /// flag. Example: level 10 and 10 with stars 3 and 4, the 4-star goes first.
  /// </summary>
  int SortLevel(UnitUiObjData _a, UnitUiObjData _b)
  {
    UnitData _data_a = _a.data;
    UnitData _data_b = _b.data;

    // Place to the top if it is in the party
    bool _partyflag_a = UserMain.instance.isPartyUnit(_data_a.unitIndex);
    bool _partyflag_b = UserMain.instance.isPartyUnit(_data_b.unitIndex);
    if (_partyflag_a != _partyflag_b)
      return (_partyflag_a) ? -1 : 1;


    // If the item has not already been checked, the NewGetFlag Flag is tested when the item is added to the Newly Added.
    bool _newlyflag_a = _data_a.NewGetFlag;
    bool _newlyflag_b = _data_b.NewGetFlag;
    if (_newlyflag_a != _newlyflag_b)
      return (_newlyflag_a) ? -1 : 1;

    int _levelNum_a = _data_a.level;
    int _levelNum_b = _data_b.level;

    // The Level effect is the same. Star rating or unitindex, depending on the situation
    if (_levelNum_b == _levelNum_a)
    {
      int _starNum_a = _data_a.starNum;
      int _starNum_b = _data_b.starNum;

      if (_starNum_a == _starNum_b)
        return _data_b.unitIndex.CompareTo(_data_a.unitIndex);

      return _starNum_b.CompareTo(_starNum_a);
    }

    if (LevelSortFlag)
      return _levelNum_a.CompareTo(_levelNum_b);

    return _levelNum_b.CompareTo(_levelNum_a);
  }

  /// <summary>
  /// Mirror of SortLevel with stars as the main key (descending unless StarSortFlag); equal stars
  /// fall back to level then unit index, both descending.
  /// </summary>
  int SortStartNum(UnitUiObjData _a, UnitUiObjData _b)
  {
    UnitData _data_a = _a.data;
    UnitData _data_b = _b.data;

    // Place to the top if it is in the party
    bool _partyflag_a = UserMain.instance.isPartyUnit(_data_a.unitIndex);
    bool _partyflag_b = UserMain.instance.isPartyUnit(_data_b.unitIndex);
    if (_partyflag_a != _partyflag_b)
      return (_partyflag_a) ? -1 : 1;

    // If the item has not already been checked, the NewGetFlag Flag is tested when the item is added to the Newly Added.
    var _newlyflag_a = _data_a.NewGetFlag;
    var _newlyflag_b = _data_b.NewGetFlag;
    if (_newlyflag_a != _newlyflag_b)
      return (_newlyflag_a) ? -1 : 1;

    int _startNum_a = _data_a.starNum;
    int _startNum_b = _data_b.starNum;

    // Star rating
    if (_startNum_a == _startNum_b)
    {
      // Level effect
      int _levelNum_a = _a.data.level;
      int _levelNum_b = _b.data.level;

      // Star rating same, level same, unit index depending on the situation
      if (_levelNum_a == _levelNum_b)
        return _data_b.unitIndex.CompareTo(_data_a.unitIndex);

      return _levelNum_b.CompareTo(_levelNum_a);
    }

    if (StarSortFlag)
      return _startNum_a.CompareTo(_startNum_b);
    else
      return _startNum_b.CompareTo(_startNum_a);
  }
  #endregion

  #region Scroll Move
  /// <summary>
  /// Model mode only: the content is offset negatively as it scrolls, so x -600 rounds to slot -2
  /// and selects index 2. Out-of-range indices are ignored by SetUnitSelect.
  /// </summary>
  void ListCenterUnitCheck()
  {
    if (listType != UnitListType.ModelList)
      return;

    Vector3 _centerPos = ScrollList.contentContainer.transform.localPosition;

    int _centerIndex = Convert.ToInt32(Mathf.Round(_centerPos.x / 300f));

    SetUnitSelect(_centerIndex * -1);

    // Perfects the center when the center deviates from the current list if there is no touch input, and is located on the center. This results in a condition on the center.
    // However, the location is not always covered, i.e., the loop where the condition is confirmed by the user control.
    CentMoveRePosition();
  }

  #region Center correction logic
  float CenterEndPos = -1;
  CenterState MoveCenterState;
  float SaveScorollPos;

  /// <summary>
  /// Runs every frame in model mode. A touch or mouse press resets to NONE; once released, FIND
  /// waits until the content moved under 20 units since the previous frame, then MOVE eases toward
  /// the selected unit's scroll value and clamps to it.
  /// </summary>
  void CentMoveRePosition()
  {
    Vector3 _pos = ScrollList.contentContainer.transform.localPosition;

    if (Input.touchCount > 0 || Input.GetMouseButton(0))
      MoveCenterState = CenterState.NONE;
    else if (MoveCenterState == CenterState.NONE)
      MoveCenterState = CenterState.FIND;

    switch (MoveCenterState)
    {
      case CenterState.FIND:
        float _nowXpos = _pos.x;

        if (Mathf.Abs(SaveScorollPos - _nowXpos) < 20)
        {
          // GetMoveScrollPos returns -1 when the selected unit has no entry or none is selected,
          // and the MOVE branch then does nothing.
          CenterEndPos = GetMoveScrollPos(SelectUnitData);
          MoveCenterState = CenterState.MOVE;
        }
        break;

      case CenterState.MOVE:
        if (CenterEndPos >= 0)
        {
          // Step per frame shrinks with list size: at 0.02 s frame time and 10 entries, 0.02 / 10
          // * 5 = 0.01 of the scroll per frame.
          float _moveValue = Time.deltaTime / UnitModelListCount * 5;

          if (ScrollList.Value > CenterEndPos)
          {
            SetUnitScrollValue(ScrollList.Value - _moveValue);

            if (ScrollList.Value <= CenterEndPos)
            {
              SetUnitScrollValue(CenterEndPos);
              MoveCenterState = CenterState.END;
            }
          }
          else
          {
            SetUnitScrollValue(ScrollList.Value + _moveValue);

            if (ScrollList.Value >= CenterEndPos)
            {
              SetUnitScrollValue(CenterEndPos);
              MoveCenterState = CenterState.END;
            }
          }
        }
        break;
    }

    // Stored after the switch so FIND compares against last frame's position on the next call.
    SaveScorollPos = _pos.x;

    //progress bar
    ProgressBarTrans.localPosition = new Vector3(526 * ScrollList.Value, 0, -0.1f);
  }
  #endregion

  /// <summary>
  /// Direct jump to an entry. State END stops the recentering from fighting it; in icon mode the
  /// unit is also selected and the page turned to it.
  /// </summary>
  void MoveScrollPos(int _index)
  {
    MoveCenterState = CenterState.END;
    SetUnitScrollValue(GetMoveScollPos(_index));

    instance.RefreshIconSelect(UnitListObj[_index].data);

    if (listType == UnitListType.IconList)
    {
      instance.SetUnitSelect(UnitListObj[_index].data);
      PageMove(_index);
    }
  }

  /// <summary>
  /// Maps an index to a scroll value: with 5 entries, index 2 gives 2 / 4 = 0.5; one or no entries
  /// give 0.
  /// </summary>
  float GetMoveScollPos(int _index)
  {    
    if (UnitModelListCount <= 1)
      return 0;
    return _index / (float)(UnitModelListCount - 1);
  }

  public void MoveScrollPos(UnitData _unit)
  {
    for (int i = 0; i < UnitListObj.Count; i++)
    {
      UnitUiObjData _objData = UnitListObj[i];

      if (_objData.data == _unit)
      {
        MoveScrollPos(i);
        break;
      }
    }
  }


  /// <summary>
  /// Scroll value for a unit, or -1 if it has no entry.
  /// </summary>
  public float GetMoveScrollPos(UnitData _unit)
  {
    for (int i = 0; i < UnitListObj.Count; i++)
    {
      UnitUiObjData _objData = UnitListObj[i];

      if (_objData.data == _unit)
      {
        return GetMoveScollPos(i);
      }
    }
    return -1;
  }
  #endregion

  #region Bottom  
  void TouchUnitBook()
  {
    UIManager.instance.Dismiss_UI();
    UIManager.instance.addUIMenu(UI_InfoType.Unit_BookUI, SoundIndex.menu_button_1);
  }

  void TouchProgressBarOnDown()
  {
    ProgressTouchFlag = true;
  }

  bool ProgressTouchFlag;
  /// <summary>
  /// While the progress bar is held, maps the mouse x to a scroll value with a 1.3 gain around the
  /// screen center: on a 1000-wide screen x 800 gives (300 * 1.3 + 500) / 1000 = 0.89. Releasing
  /// the button ends tracking.
  /// </summary>
  void UnitProgressFlag()
  {
    if (!ProgressTouchFlag)
      return;

    if (!Input.GetMouseButton(0))
      ProgressTouchFlag = false;

    if (!ProgressTouchFlag)
      return;

    float screenSize = Screen.width;
    float ProgressXpos = (Input.mousePosition.x - (screenSize * 0.5f)) * 1.3f;
    float _value = (ProgressXpos + (screenSize * 0.5f)) / screenSize;

    SetUnitScrollValue(_value);
  }
  #endregion

  #region Object
  /// <summary>
  /// Adds one unit at runtime, then re-sorts and re-lays out the whole list.
  /// </summary>
  public void AddUnit(UnitData _unit)
  {
    AddUnitObject(_unit);
    SortList();
    setListPosition();
  }

  /// <summary>
  /// Both load flags are cleared so Update starts loading the new entry's model or icon.
  /// </summary>
  void AddUnitObject(UnitData _unit)
  {
    UnitUiObjData _uiObj = new UnitUiObjData(UnitItemType.MyUnit, UnitListItemPrefab, ListParent);
    _uiObj.data = _unit;
    _uiObj.SetIconType(listType);

    UnitListObj.Add(_uiObj);

    LoadModelFlag = false;
    LoadIconFlag = false;
  }

  /// <summary>
  /// Set true when a pass of UnitModelLoding finds nothing left to load; cleared whenever one item
  /// was loaded so the next frame keeps going.
  /// </summary>
  bool LoadModelFlag;
  bool LoadIconFlag;

  float DragSaveXpos;
  /// <summary>
  /// Current icon page, 15 entries per page.
  /// </summary>
  int DragListIndex;

  /// <summary>
  /// Loads at most one model or icon per frame to spread the cost. Icon mode first looks on the
  /// current page, then anywhere in the list, so the visible page fills first.
  /// </summary>
  void UnitModelLoding()
  {
    if (listType == UnitListType.ModelList)
    {
      if (LoadModelFlag)
        return;

      LoadModelFlag = true;
      // Model Data
      for (int i = 0; i < UnitListObj.Count; i++)
      {
        UnitItemUI _ui = UnitListObj[i].ModelUiData;

        if (!_ui.UnitLoadFlag)
        {
          _ui.UnitModelObjectLoad();

          // A model that just loaded for the selected unit gets its selected look now, since
          // selection may have happened before it existed.
          if (_ui.data == SelectUnitData)
            _ui.SelectUnit(true);

          LoadModelFlag = false;
          break;
        }
      }
    }
    else
    {
      if (LoadIconFlag)
        return;

      LoadIconFlag = true;

      int _listCount = 15;

      for (int i = 0; i < _listCount; i++)
      {
        int _loadIndex = DragListIndex * _listCount + i;

        if (_loadIndex >= UnitListObj.Count)
          break;

        UnitIconObj _ui = UnitListObj[_loadIndex].IconUiData;

        if (!_ui.UnitLoadFlag)
        {
          _ui.UnitLoadFlag = true;
          _ui.SetImageIcon();
          LoadIconFlag = false;
          break;
        }
      }

      if (LoadIconFlag)
      {
        for (int i = 0; i < UnitListObj.Count; i++)
        {
          UnitIconObj _ui = UnitListObj[i].IconUiData;
          if (!_ui.UnitLoadFlag)
          {
            _ui.UnitLoadFlag = true;
            _ui.SetImageIcon();
            LoadIconFlag = false;
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Rebuilds one unit's 3D model after its data changed.
  /// </summary>
  public void ReLoadModel(UnitData _unit)
  {
    for (int i = 0; i < UnitListObj.Count; i++)
    {
      UnitUiObjData _listObj = UnitListObj[i];

      if (_listObj.data == _unit)
      {
        if (_listObj.ModelUiData != null)
        {
          _listObj.ModelUiData.DeleteModelObject();
          _listObj.ModelUiData.UnitModelObjectLoad();
        }
        break;
      }
    }
  }

  /// <summary>
  /// Removes a unit's entry and its data. If it was selected, the selection moves first, while
  /// indices still match the list before removal.
  /// </summary>
  public void DeleteUnit(UnitData _unit)
  {
    for (int i = 0; i < UnitListObj.Count; i++)
    {
      UnitUiObjData _listObj = UnitListObj[i];

      if (_listObj.data == _unit)
      {
        if (_listObj == SelectItemUi)
          DeleteIndexChoice(i);

        UnitListObj.Remove(_listObj);
        _listObj.Remove();
        break;
      }
    }

    UserMain.instance.RemoveUnit(_unit.unitIndex);
    setListPosition();
    SetUnitCountText();
    DrawPageText();
  }

  /// <summary>
  /// Model mode just clears the selection and hides the marker. Icon mode picks the nearest other
  /// index, preferring the later on ties (deleting index 5 picks 6); 100 is a sentinel meaning no
  /// other entry exists.
  /// </summary>
  void DeleteIndexChoice(int _index)
  {
    if (listType == UnitListType.ModelList)
    {
      SelectItemUi = null;
      ListSelectIcon.transform.parent = IconListParent;
      ListSelectIcon.SetActive(false);
    }
    else
    {
      int _minIndex = 0;
      int _min = 100;

      for (int i = 0; i < UnitListObj.Count; i++)
      {
        if (i == _index)
          continue;

        int _num = Mathf.Abs(i - _index);
        if (_num <= _min)
        {
          _min = _num;
          _minIndex = i;
        }
      }

      if (_min != 100)
      {
        SetUnitSelect(_minIndex);
        RefreshIconSelect(SelectUnitData);
      }
      else
      {
        ListSelectIcon.transform.parent = IconListParent;
        ListSelectIcon.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Redraws a unit's entry after its data changed and jumps the list to it.
  /// </summary>
  public void SetUnitRefreshInfoText(UnitData _unit)
  {
    SetTopNameText();

    for (int i = 0; i < UnitListObj.Count; i++)
    {
      UnitUiObjData _listObj = UnitListObj[i];

      if (_listObj.data == _unit)
      { 
        _listObj.SetUnitDataInfo();
        MoveScrollPos(i);
        break;
      }
    }
  }

  void TouchIconListDragUp()
  { 
    DragSaveXpos = Input.mousePosition.x;
  }

  /// <summary>
  /// Runs on release of the list drag: a move over 50 pixels turns the page, leftward to the next
  /// page and rightward to the previous, staying within pages 0..(count - 1) / 15 (31 entries give
  /// pages 0 to 2).
  /// </summary>
  void TouchIconListDragDown()
  {
    float _gap = DragSaveXpos - Input.mousePosition.x;
    int _page = ((UnitListObj.Count - 1) / 15);
    bool _moveFlag = false;

    if (Mathf.Abs(_gap) > 50)
    {
      if (_gap > 0)
      {
        if (_page <= DragListIndex)
          return;

        DragListIndex++;
        _moveFlag = true;
      }
      else
      {
        if (DragListIndex <= 0)
          return;

        DragListIndex--;
        _moveFlag = true;
      }
    }

    if (_moveFlag)
    {
      TransAni.position(IconListParent.gameObject).set(
          new Vector3(DragListIndex * -670, 0, 0), 0.5f);
      DrawPageText();
    }
  }

  /// <summary>
  /// Turns to the page holding an index, e.g. index 17 goes to page 1, only when that is not
  /// already the page.
  /// </summary>
  void PageMove(int _index)
  {
    int _changeIndex = (int)_index / 15;
    if (_changeIndex != DragListIndex)
    {
      DragListIndex = _changeIndex;
      TransAni.position(IconListParent.gameObject).set(
          new Vector3(DragListIndex * -670, 0, 0), 0.5f);
      DrawPageText();
    }
  }

  /// <summary>
  /// Builds page numbers from the owned-unit count, with the current page larger and white, the
  /// others grey: 31 units give "1 2 3".
  /// </summary>
  void DrawPageText()
  {
    string _pageText = string.Empty;

    int _pageCount = (int)((UserMain.instance.get_UnitDataDic().Count - 1) / 15);

    for (int i = 0; i <= _pageCount; i++)
    {
      if (i == DragListIndex)
        _pageText += string.Format("<size=30><color=#ffffffff>{0}</color></size> ", i + 1);
      else
        _pageText += string.Format("<color=#aeaeaeff>{0}</color> ", i + 1);
    }

    PageText.text = _pageText;
  }

  /// <summary>
  /// Null when nothing is selected; the list entry is the single source for the selected unit.
  /// </summary>
  public UnitData SelectUnitData
  {
    get
    {
      if (SelectItemUi == null)
        return null;
      return SelectItemUi.data;
    }
  }
  #endregion
  #endregion
  #region UI

  /// <summary>
  /// Creates the six equipment icons once, at x = i * 98 - 244.7 (-244.7 to 245.3), and wires the
  /// sort buttons in the same one-time step.
  /// </summary>
  void TopInit()
  {
    if (ItemObjList != null)
      return;

    ItemObjList = new List<ItemIconObj>();

    for (int i = 0; i < 6; i++)
    {
      GameObject _itemObj = Instantiate(ItemPrefab) as GameObject;
      _itemObj.SetActive(false);

      Transform _itemTrans = _itemObj.transform;
      _itemTrans.parent = ItemListParent;
      _itemTrans.localScale = Vector3.one;
      _itemTrans.localPosition = new Vector3(i * 98 - 244.7f, -24.7f, -2f);

      ItemObjList.Add(_itemObj.GetComponent<ItemIconObj>());
    }

    // Sort button
    SortButton[0].OnClick += TouchLevelSort;
    SortButton[1].OnClick += TouchStarNumSort;
  }

  /// <summary>
  /// Fills the top panel for the selection: name, element icon, level, equipment and experience
  /// within the current level, or clears it when none is selected.
  /// </summary>
  void SetItemInit()
  {
    if (SelectUnitData == null)
    {
      SelectUnitName.text = string.Empty;
      AllItemHide();
    }
    else
    {
      SetTopNameText();
      SetItemDraw();

      AttIcon_Sprite.SetSprite(UnitIconObj.IconAttSpriteName(SelectUnitData.unitAtt));
      Level_Text.text = string.Format("Lv.{0}", SelectUnitData.level);
      // Experience is cumulative, so the previous level's table total is subtracted; a negative
      // lookup is treated as 0. With a previous total of 100, a current total of 250 and exp 160,
      // it shows "60 / 150" and fills the gauge to 0.4.
      int _prevExp = TableDataManager.instance.get_UnitMaxExpData(SelectUnitData.level - 1, SelectUnitData.starNum);

      if (_prevExp < 0)
        _prevExp = 0;

      int _myExpMax = TableDataManager.instance.get_UnitMaxExpData(SelectUnitData.level, SelectUnitData.starNum) - _prevExp;

      // A negative span shows "/ 0" with a full gauge instead of dividing.
      if (_myExpMax < 0)
      {
        Exp_Text.text = string.Format("{0} / {1}", SelectUnitData.exp - _prevExp, 0);
        ExpGageClipped.ClipRect = new Rect(0, 0, 1, 1);
      }
      else
      {
        Exp_Text.text = string.Format("{0} / {1}", SelectUnitData.exp - _prevExp, _myExpMax);
        ExpGageClipped.ClipRect = new Rect(0, 0, (float)(SelectUnitData.exp - _prevExp) / (float)_myExpMax, 1);
      }
    }

    SetUnitCountText();
  }

  void SetTopNameText()
  {
    if (SelectUnitName != null
      && SelectUnitData != null)
      SelectUnitName.text = SelectUnitData.unitName;
  }

  /// <summary>
  /// Each non-empty slot shows the icon chosen by its item type, not by slot position.
  /// </summary>
  void SetItemDraw()
  {
    AllItemHide();

    for (int i = 0; i < SelectUnitData.slotData.Length; i++)
    {
      EquipmentData _equip = SelectUnitData.slotData[i];
      if (_equip != null)
      {
        ItemIconObj _item = ItemObjList[_equip.itemType];
        _item.gameObject.SetActive(true);
        _item.set_EquipmentData(_equip);
      }
    }
  }

  void AllItemHide()
  {
    for (int i = 0; i < ItemObjList.Count; i++)
      ItemObjList[i].gameObject.SetActive(false);
  }

  void SetUnitCountText()
  {
    UnitCountText.text = string.Format(TextData.ShopText[23], UserMain.instance.get_UnitDataDic().Count, UserMain.instance.maxInventoryNum);
  }


  //===================
  void TouchListTypeChange()
  {
    if (TypeTouchTimer.AddMilliseconds(500) > DateTime.Now)
      return;

    TypeTouchTimer = DateTime.Now;

    SoundManager.instance.playFxSound(SoundIndex.menu_button_1);

    SetListType(listType == UnitListType.IconList ? UnitListType.ModelList : UnitListType.IconList);
  }

  void TouchUnitBoxUpgrade()
  {
    // Capacity 100 or more refuses further expansion with an alert.
    if (UserMain.instance.maxInventoryNum >= 100)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[21]);
      return;
    }

    //InvenPopup 
    TouchBuyInventory();
  }


  /// <summary>
  /// Price grows by 3 cash for every 5 slots above 20, capped at 99, using integer division:
  /// capacity 30 gives (2 + 1) * 3 = 9, capacity 95 gives 48.
  /// </summary>
  void TouchBuyInventory()
  {
    UnitInvenPrice = (((UserMain.instance.maxInventoryNum - 20) / 5) + 1) * 3;

    if (UnitInvenPrice > 99)
      UnitInvenPrice = 99;

    PopupData _pop = new PopupData(PopupType.PointShow | PopupType.Choise,
      null,
      TextData.PopUpText[5],
      buyInventoryResult);
    _pop.pointType = MoneyType.Cash;
    _pop.point = UnitInvenPrice;
    PopUpManager.instance.addPopDialog(PopUpUI.Normal, _pop);
  }

  /// <summary>
  /// Only a Yes with enough cash sends the purchase; the server reply applies it.
  /// </summary>
  void buyInventoryResult(PopResult res, object param)
  {
    if (res == PopResult.Yes && UserMain.instance.checkPlayerPoint(MoneyType.Cash, UnitInvenPrice))
    {
      NetManager.instance.SendInventoryBuy(true, NetResultBuyInventory);
    }
  }

  /// <summary>
  /// Result code 0 means success: capacity and the count text update, then the points returned in
  /// ItTp/ItNum are applied. Other codes show a network alert.
  /// </summary>
  void NetResultBuyInventory(Dictionary<string, object> _data)
  {
    int _result = JsonDecode.toInt("ResultCode", _data);

    if (_result == 0)
    {
      SoundManager.instance.playFxSound(SoundIndex.menu_over);
      //User Data Setting
      UserMain.instance.buyUnitInventory(true);
      SetUnitCountText();

      MoneyType _type = (MoneyType)JsonDecode.toInt("ItTp", _data);
      int _pay = JsonDecode.toInt("ItNum", _data);
      UserMain.instance.updateSeverPoint(_type, _pay);
    }
    else
    {
      PopUpManager.instance.addNetworkAlertPopDialog(String.Format(TextData.PopUpText[14], NetRequest.ExtBag, _result));
    }
  }

  #region Sell Function
  /// <summary>
  /// Party members cannot be sold. The offered price is sellPrice plus 5% of it per reinforce and
  /// per limit break, times 0.3: 1000 with reinforce 2 and BreakLimit 1 gives 1150 * 0.3 = 345.
  /// </summary>
  void TouchMenuSellUnit()
  {
    SellUnitData = SelectUnitData;

    if (SelectUnitData == null)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.GlovalText[4]);
      return;
    }

    if (UserMain.instance.isPartyUnit(SelectUnitData.unitIndex))
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[33]);
      return;
    }

    string _str = String.Format(TextData.UnitUI[7], SellUnitData.UnitUiLevelName);

    PopupData _pop = new PopupData(PopupType.Choise | PopupType.PointShow,
      TextData.PopUpText[0],
      _str,
      sellUnitPopResult);
    _pop.pointType = MoneyType.Game;

    float _sellBell = (float)SellUnitData.sellPrice;
    float _finalBell = _sellBell + (_sellBell / 20.0f * SellUnitData.reinforce) + (_sellBell / 20.0f * SellUnitData.BreakLimit);
    _finalBell = _finalBell * 0.30f;

    _pop.point = (int)_finalBell;
    PopUpManager.instance.addPopDialog(PopUpUI.Normal, _pop);
  }

  void sellUnitPopResult(PopResult popResult, System.Object param)
  {
    if (popResult == PopResult.Yes)
    {
      List<int> _list = new List<int>();
      _list.Add(SellUnitData.unitIndex);
      NetManager.instance.SendSellUnit(_list, reciveSellResult);
    }
  }

  /// <summary>
  /// On success the returned points and equipment data are applied before the unit's entry and data
  /// are removed.
  /// </summary>
  void reciveSellResult(Dictionary<string, object> data)
  {
    int result = JsonDecode.toInt("ResultCode", data);
    if (result != 0)
    {
      PopUpManager.instance.addNetworkAlertPopDialog(String.Format(TextData.PopUpText[14], NetRequest.SaleItem, result));
      return;
    }
    
    MoneyType pointType = (MoneyType)Convert.ToInt32(data["ItTp"]);
    long _ItNum = Convert.ToInt64(data["ItNum"]);

    // Bell Accured ItNum
    UserMain.instance.updateSeverPoint(pointType, _ItNum);

    UserMain.instance.set_EquipmentData(data);
    int _removeCheak = SellUnitData.unitIndex;

    DeleteUnit(SellUnitData);

    UserMain.instance.RemoveUnit(_removeCheak);

    SoundManager.instance.playFxSound(SoundIndex.menu_sell);
  }

  /// <summary>
  /// Already at max level is refused. Korean locale opens bottom panel 7; other locales offer a
  /// popup at a fixed 30 cash.
  /// </summary>
  void TouchMenuLevelUp()
  {
    RandLevelUpData = SelectUnitData;
    if (RandLevelUpData == null)
    {
      return;
    }

    if (SelectUnitData.level >= SelectUnitData.maxLevel)
    {
      PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[29]);
      return;
    }

    if (GameData.LocaleCode == LOCALCODE.KR)
    {
      SelectBottomMenu(7);
    }
    else
    {
      string _str = String.Format(TextData.UnitUI[27], RandLevelUpData.UnitUiLevelName);

      PopupData _pop = new PopupData(PopupType.Choise | PopupType.PointShow,
        string.Empty,
        _str,
        LevelUpUnitPopResult);
      _pop.pointType = MoneyType.Cash;
      _pop.point = 30;
      PopUpManager.instance.addPopDialog(PopUpUI.Normal, _pop);
    }

  }

  /// <summary>
  /// MaxLevelUnitList is cleared before the request so the reply records only this level-up's
  /// bonus.
  /// </summary>
  void LevelUpUnitPopResult(PopResult popResult, System.Object param)
  {
    if (popResult == PopResult.Yes && UserMain.instance.checkPlayerPoint(MoneyType.Cash, 30))
    {
      GameData.MaxLevelUnitList.Clear();

      NetManager.instance.SendBuyMonExp(RandLevelUpData, reciveLevelUpResult);
    }
  }

  /// <summary>
  /// Applies the paid level-up: cash, new level and experience, an optional bonus stored per unit
  /// when above 0, then opens the result screen. ComeBackFocus makes this screen select the unit
  /// again when reopened.
  /// </summary>
  void reciveLevelUpResult(Dictionary<string, object> data)
  {
    int result = JsonDecode.toInt("ResultCode", data);
    if (result != 0)
    {
      PopUpManager.instance.addNetworkAlertPopDialog(String.Format(TextData.PopUpText[14], NetRequest.SaleItem, result));
      return;
    }

    int _goBell = Convert.ToInt32(data["GoBell"]);
    UserMain.instance.updateSeverPoint(MoneyType.Cash, _goBell);

    int _level = JsonDecode.toInt("MonLv", data);
    int _exp = JsonDecode.toInt("MonExp", data);

    // get exp ad
    int _goExp = JsonDecode.toInt("AdGoBell", data);

    if (_goExp > 0)
      GameData.MaxLevelUnitList.Add(RandLevelUpData.unitIndex, _goExp);

    RandLevelUpData.set_UnitExp(_level, _exp);

    SetUnitRefreshInfoText(RandLevelUpData);

    GameData.selectUnitData = RandLevelUpData;

    RandLevelUpUI.AdExp = JsonDecode.toInt("AdMonExp", data);

    ComeBackFocus = RandLevelUpData;

    UIManager.instance.Dismiss_UI();
    UIManager.instance.addUIMenu(UI_InfoType.UnitRandLeveupUpUI, SoundIndex.menu_button_1);
  }
  #endregion
  #endregion

  /// <summary>
  /// PlayerPrefs key for the last chosen list type.
  /// </summary>
  private string TypeFileName = "TypeFileData";
  bool TypeLoadFileFlag;
  UnitListType m_SaveType;

  /// <summary>
  /// Subscribes the buttons that exist once per instance; bottom and sort buttons are wired lazily
  /// in BottomInit and TopInit.
  /// </summary>
  void Start()
  {
    MenuOutBtn.OnClick += TouchMenuOut;
    // Tutorial Button Setting
    TutoManager.instance.AddTutoBtn(5, MenuOutBtn.gameObject);

    UnitSellBtn.OnClick += TouchMenuSellUnit;
    LevelBtn.OnClick += TouchMenuLevelUp;

    // Icon List View
    ListTypeChangeBtn.OnClick += TouchListTypeChange;

    #region List Move Event
    // Press stores the pointer x and release compares against it, together forming one swipe.
    ListDragEvent.OnDown += TouchIconListDragUp;
    ListDragEvent.OnUp += TouchIconListDragDown;
    #endregion

    UnitBoxUpgradeBtn.OnClick += TouchUnitBoxUpgrade;
    ProgressTouch.OnDown += TouchProgressBarOnDown;

    unitBookBtn.OnClick += TouchUnitBook;

    classSortText.text = TextData.GlovalText[66];
    lvSortText.text = TextData.GlovalText[65];
  }

  /// <summary>
  /// Order: center selection, incremental loading, then progress-bar dragging, which sets the
  /// scroll value directly.
  /// </summary>
  void Update()
  {
    ListCenterUnitCheck();
    UnitModelLoding();
    UnitProgressFlag();
  }

  /// <summary>
  /// Order matters: the list type is restored before entries are synced and built, SetListType runs
  /// in init mode so it refreshes even when unchanged, then index 0 is selected unless
  /// ComeBackFocus overrides it.
  /// </summary>
  public override void BringIn()
  {
    base.BringIn();

    MissionManager.instance.bookClearCount();
    MissionManager.instance.CheckMissionSuccess();

    instance = this;
    TypeLoadCheck();

    CameraManager.instance.WorldMapCamera.set_Active(false);
    UIManager.instance.hide_TopUI(false);
    UIManager.instance.SetTopUserKind(TopUIType.Cash_Gold);
    UIManager.instance.hide_BotBtn(true);

    DataAndObjectListCheck();

    TopInit();
    SetListType(listType, true);
    //Draw
    DrawCharList();

    SetUnitSelect(0);
    RefreshIconSelect(SelectUnitData);
    BottomInit();

    //Tutorial
    if (TutoManager.instance.TutoPlayCheck()
      && !TutoManager.instance.checkAddBtn(12))
    {
      TutoManager.instance.AddTutoBtn(12, SelectItemUi.ModelUiData.infoBtn.gameObject);
    }

    if (ComeBackFocus != null)
    {
      SetUnitSelect(ComeBackFocus);
      ComeBackFocus = null;
    }
  }

  /// <summary>
  /// On closing, the list type is saved, the selected look is cleared, and every loaded 3D model is
  /// handed to UniObjManager keyed by table ID.
  /// </summary>
  public override void backPopUp()
  {
    base.backPopUp();
    instance = null;

    TypeSave();

    //Select Icon Obj Remove

    if (SelectItemUi != null)
      SelectItemUi.SelectUnit(false);

    for (int i = 0; i < UnitListObj.Count; i++)
    {
      UnitUiObjData _listObj = UnitListObj[i];

      if (_listObj.ModelUiData != null)
      {
        UnitItemUI _uiObj = _listObj.ModelUiData;

        if (_uiObj.UnitModel != null)
        {
          if (_uiObj.UnitLoadFlag)
          {
            UniObjManager.instance.SaveUnitOBject(
              _listObj.data.tableID, _listObj.ModelUiData.UnitModel);
          }
        }
      }
    }
  }
  #endregion

  // Base UI
  void UiExit()
  {
    TypeSave();

    UIManager.instance.SetTopUserKind(TopUIType.Default);

    // Pos : NewGetFlag off
    Dictionary<int, UnitData> _unitDataDic = UserMain.instance.get_UnitDataDic();
    foreach (KeyValuePair<int, UnitData> _keyValue in _unitDataDic)
      _keyValue.Value.NewGetFlag = false;
  }

  /// <summary>
  /// Selects the entry showing this unit. If none does, it retries with null, which matches an
  /// entry with no data or otherwise does nothing.
  /// </summary>
  public void SetUnitSelect(UnitData _UnitData)
  {
    for (int i = 0; i < UnitListObj.Count; i++)
    {
      if (_UnitData == UnitListObj[i].data)
      {
        SetUnitSelect(i);
        return;
      }
    }

    if (_UnitData != null)
      SetUnitSelect((UnitData)null);
  }

  /// <summary>
  /// Out-of-range indices and the already-selected entry are ignored. The new entry is highlighted
  /// before the old one is cleared, then the top panel, model culling and marker follow.
  /// </summary>
  public void SetUnitSelect(int _selectindex)
  {
    if (_selectindex < 0 || _selectindex >= UnitListObj.Count)
      return;

    UnitUiObjData _uiObj = UnitListObj[_selectindex];
    if (_uiObj == SelectItemUi)
      return;

    if (_uiObj != null)
      _uiObj.SelectUnit(true);

    if (SelectItemUi != null)
      SelectItemUi.SelectUnit(false);

    SelectItemUi = _uiObj;
    SetItemInit();

    // Model Ui 3D
    SetListSpeedUpActive(_selectindex);
    instance.RefreshIconSelect(_uiObj.data);
  }

  /// <summary>
  /// In model mode, outside panels 2 and 4, only models within 2 slots of the index stay active:
  /// index 5 keeps 3 to 7.
  /// </summary>
  void SetListSpeedUpActive(int _selectindex)
  {
    if (listType == UnitListType.ModelList
      && NowBottomUIIndex != 2
      && NowBottomUIIndex != 4)
    {
      for (int i = 0; i < UnitListObj.Count; i++)
        UnitListObj[i].ModelUiData.gameObject.SetActive(
          Mathf.Abs(i - _selectindex) < 3);
    }
  }

  void SetState(UnitListState _state)
  {
    state = _state;
  }

  #region Getter Functions

  /// <summary>
  /// Linear search by unit index; null when no entry shows that unit.
  /// </summary>
  public UnitUiObjData GetUnitObj(int _unitIndex)
  {
    for (int i = 0; i < UnitListObj.Count; i++)
    {
      if (_unitIndex == UnitListObj[i].data.unitIndex)
        return UnitListObj[i];
    }
    return null;
  }

  #endregion

  /// <summary>
  /// Units queued here have their visual objects rebuilt on the next BringIn; the list is cleared
  /// afterwards.
  /// </summary>
  public List<UnitData> ChangeUnitList = new List<UnitData>();

  /// <summary>
  /// Runs before the list is built. Does nothing on first open, rebuilds queued changed units, and
  /// only when the entry count differs from the owned-unit count removes entries whose unit is no
  /// longer owned.
  /// </summary>
  void DataAndObjectListCheck()
  {
    if (UnitListObj.Count <= 0)
      return;
    else if (ChangeUnitList.Count > 0)
    {
      for (int i = 0; i < ChangeUnitList.Count; i++)
      {
        foreach (UnitUiObjData _uiObj in UnitListObj)
        {
          if (_uiObj.data == ChangeUnitList[i])
          {
            _uiObj.Remove();
            _uiObj.SetIconType(listType);
            break;
          }
        }
      }

      LoadModelFlag = false;
      LoadIconFlag = false;

      ChangeUnitList.Clear();
    }

    int _objCount = UnitListObj.Count;
    int _dataCount = UserMain.instance.get_UnitDataDic().Count;

    if (_objCount == _dataCount)
      return;

    List<UnitUiObjData> _removeList = new List<UnitUiObjData>();

    for (int i = 0; i < _objCount; i++)
    {
      UnitUiObjData _uiData = UnitListObj[i];
      UnitData _unitData = _uiData.data;
      // A null lookup means the unit has left UserMain's dictionary.
      UnitData _checkDataUnit = UserMain.instance.get_UnitData(_unitData.unitIndex);

      if (_checkDataUnit == null)
        _removeList.Add(UnitListObj[i]);
    }

    for (int i = 0; i < _removeList.Count; i++)
    {
      UnitListObj.Remove(_removeList[i]);
      _removeList[i].Remove();
    }

    _removeList.Clear();
  }

  #region Type Save
  /// <summary>
  /// PlayerPrefs is read once per instance; later opens keep the in-memory type. The tutorial
  /// always forces the model list. m_SaveType records the type at load time.
  /// </summary>
  void TypeLoadCheck()
  {
    if (!TypeLoadFileFlag)
    {
      TypeLoadFileFlag = true;

      if (PlayerPrefs.HasKey(TypeFileName))
        listType = (UnitListType)PlayerPrefs.GetInt(TypeFileName);
    }

    if (TutoManager.instance.TutoPlayCheck())
    {
      listType = UnitListType.ModelList;
    }

    m_SaveType = listType;
  }

  /// <summary>
  /// Writes PlayerPrefs only when the type changed since it was last loaded or saved.
  /// </summary>
  void TypeSave()
  {
    if (m_SaveType != listType)
    {
      PlayerPrefs.SetInt(TypeFileName, (int)listType);
      m_SaveType = listType;
    }
  }
  #endregion
}
