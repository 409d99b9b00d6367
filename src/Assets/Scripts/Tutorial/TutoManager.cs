/*
 * Runs a scripted tutorial as a linear list of steps loaded from a locale-specific JSON text.
 * TutoStart loads the list once, creates the talk panel and arrow overlays, and jumps to a step.
 * TutoStateChange ends the previous step, starts the next one, and shows the overlay for its kind.
 * Steps advance through TutoNext, or through the timer in Update for delayed advances, until a
 * TUTO_END step calls TutoEnd. Buttons register themselves by slot number through AddTutoBtn so
 * TOUCH_BTN steps can point at them and raycast against them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutoManager : MonoBehaviour {
    public GameObject TouchColider;
    public static TutoManager instance = null;

    /// <summary>
    /// Fixed table of 50 button slots filled by AddTutoBtn; a slot number of 50 or more throws
    /// IndexOutOfRangeException in AddTutoBtn, checkAddBtn and TutoData.touchObj.
    /// </summary>
    private GameObject[] m_TutoObject = new GameObject[50];
    public GameObject[] TutoObject { get { return m_TutoObject; } }

    public int TutoIndex = 0;

    private List<TutoData> TutoDataList = new List<TutoData>();
    private TutoData NowTuto;
    /// <summary>
    /// Seconds left before an automatic advance; 0 means no advance is pending.
    /// </summary>
    private float NextTutoDelay = 0;

    public GameObject TutoUi_Prefab;
    public TutoUi tutoui;
    public GameObject TutoArrow_Prefab;
    public TutoArrowUi TutoArrow;

    public GameObject TextView_Prefab;
    public TutoTextView textView;

    public bool Level15Check = false;
    /// <summary>
    /// Start-point number to jump to after the current run ends; 0 means no follow-up run.
    /// </summary>
    private int TutoNextStart = 0;


    void Awake () {
	    instance = this;
	}

	void Start () {
	
	}

    void Update()
    {
        // Counts the pending delay down each frame; when it crosses zero it is reset and the next
        // step runs. For example, a delay of 1.5 at 60 fps advances after about 90 frames.
        if (NextTutoDelay > 0)
        {
            NextTutoDelay -= Time.deltaTime;
            if (NextTutoDelay <= 0)
            {
                NextTutoDelay = 0;
                TutoStateChange(++TutoIndex);
            }
        }
    }


   

    void TutoInit()
    {
        // Cleared on every start, so a delegate that sets a follow-up run only takes effect if it
        // runs after TutoStart.
        TutoNextStart = 0;
        TutoDateSetting();
    }

    public void AddTutoBtn(int _index, GameObject _obj)
    {
        m_TutoObject[_index] = _obj;
    }

    public bool checkAddBtn(int _index)
    {
        return m_TutoObject[_index] != null;
    }

    /// <summary>
    /// True from the first TutoStateChange until TutoEnd clears NowTuto.
    /// </summary>
    public bool TutoPlayCheck()
    {
        return NowTuto != null;
    }

    public void TutoStart()
    {
        TutoStart(0);
    }

    #region 튜토리얼 영역
    public void TutoStart(int _index)
    {
        // Only a start at 0 forces the step list to reload; any other start reuses the loaded
        // list, because TutoDateSetting returns early when the list is filled.
        if(_index == 0)
        {
            TutoDataList.Clear();
        }

        TutoInit();
        if (tutoui == null)
        {
            GameObject TutoUi_Clone = Instantiate(TutoUi_Prefab) as GameObject;
            Transform tf = TutoUi_Clone.transform;
            // The talk panel is created once and reused; TutoEnd only hides it.
            tf.localPosition = new Vector3(-2000f, 0f, -1000f);
            tf.localScale = Vector3.one;
            tutoui = TutoUi_Clone.GetComponent<TutoUi>();
        }

        if (TutoArrow == null)
        {
            GameObject TutoArrow_Clone = Instantiate(TutoArrow_Prefab) as GameObject;
            Transform tf = TutoArrow_Clone.transform;
            tf.localPosition = new Vector3(0f, 0f, -1000f);
            tf.localScale = Vector3.one;
            TutoArrow = TutoArrow_Clone.GetComponent<TutoArrowUi>();
        }

        // Turns a start-point number into a list position by skipping that many TUTO_STARTPOINT
        // steps. For example, with start points at positions 0, 5 and 9, a value of 1 is
        // decremented to 0 at position 0 and then picked at position 5.
        if (_index > 0)
        {
            for (int i = 0; i < TutoDataList.Count; i++)
            {
                if (TutoDataList[i].kind == TutoKind.TUTO_STARTPOINT)
                {
                    if (_index <= 0)
                    {
                        _index = i;
                        break;
                    }
                    _index--;
                }
            }
        }

        TutoStateChange(_index);
    }

    public void TutoEnd()
    {
        if (tutoui != null)
            tutoui.gameObject.SetActive(false);
        if (TutoArrow != null)
            TutoArrow.gameObject.SetActive(false);
        if (TouchColider != null)
            TouchColider.gameObject.SetActive(false);

        NextTutoDelay = 0;
        TutoIndex = 0;
        // NowTuto is cleared before any follow-up run, so the next TutoStateChange does not call
        // End on the finished step again.
        NowTuto = null;

        // A step delegate such as EvolutionTutoStart can queue a follow-up run, and it starts here
        // once the current run is torn down.
        if(TutoNextStart > 0)
        {
            TutoStart(TutoNextStart);
            TutoNextStart = 0;
        }
    }

    public void TutoStateChange(int _index)
    {
        TutoIndex = _index;
        if (NowTuto != null)
        {
            // The old step's End delegate runs before the new step's Start delegate.
            NowTuto.End();
        }
        NowTuto = TutoDataList[_index];
        NowTuto.Start();

        // Every kind except TALK_TUTO hides the talk panel.
        if (NowTuto.kind != TutoKind.TALK_TUTO)
        {
            tutoui.gameObject.SetActive(false);
        }

        // TUTO_END still runs its Start delegate above before the tutorial is torn down.
        if (NowTuto.kind == TutoKind.TUTO_END)
        {
            TutoEnd();
            return;
        }

        switch (NowTuto.kind)
        {
            case TutoKind.TALK_TUTO: TutoTalkDraw(); break;
            case TutoKind.TOUCH_BTN: TutoArrowDraw(); break;
            case TutoKind.TUTO_STARTPOINT:
                SetTutoUiActive();
                // A start point only resets the overlays, which are all hidden for this kind, then
                // moves straight on to the following step in the same call.
                TutoNext();
                break;
            case TutoKind.TUTO_DELAY:
                NextTutoDelay = NowTuto.NextDelay;
                SetTutoUiActive();
                // For a delay step the touch blocker is shown only when the step's NoTouch flag is
                // set.
                TouchColider.gameObject.SetActive(NowTuto.NoTouch);
                break;
            case TutoKind.TUTO_END:
                SetTutoUiActive();
                break;
        }
    }

    public void TutoNext()
    {
        TutoNext(0f);
    }

    public void TutoNext(float _delay)
    {
        // A positive delay is stored for Update to count down, replacing any pending delay; zero
        // or less advances at once.
        if (_delay > 0)
        {
            NextTutoDelay = _delay;
            return;
        }
        TutoStateChange(++TutoIndex);
    }

    public void TouchLock(bool _lock)
    {
        TouchColider.SetActive(_lock);
    }
    #endregion

    public void TutoDateSetting()
    {
        // Loads only once; later calls keep the existing list until TutoStart(0) clears it.
        if (TutoDataList.Count > 0)
        {
            return;
        }
        // Maps the numbers used by the JSON Start, Update and End attributes to methods. This
        // table exists only while the list is being built.
        TutoDelList = new Dictionary<int, TutoUpdateDel>();
        TutoDelList.Add(1, UnitListLastFocus);
        TutoDelList.Add(2, BattleManager.instance.pauseTime);
        TutoDelList.Add(3, BattleManager.instance.lock_UnitSkillBtn);
        TutoDelList.Add(4, BattleManager.instance.resumeTime);
        TutoDelList.Add(5, UIManager.instance.m_pGameUI.reset_MainUnitSkill);
        TutoDelList.Add(6, BattleManager.instance.open_UnitSkillBtn);
        TutoDelList.Add(7, GetTicket);
        TutoDelList.Add(8, EvolutionTutoStart);
        TutoDelList.Add(9, EvolutionUnitFocus);
        TutoDelList.Add(10, DayDayEvent);

        string json = ResourceManager.instance.LoadLocalText("Tutorial_Json_" + GameData.LocaleCode);
        Dictionary<string, object> dic = (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
        // Expects the JSON to hold Defence, then a TutoData list, then an @attributes object for
        // each entry.
        Dictionary<string, object> TutoListDic = (Dictionary<string, object>)dic["Defence"];
        
        List<object> Tutolist = (List<object>)TutoListDic["TutoData"];

        for (int i = 0; i < Tutolist.Count; i++)
        {
            TutoData _data = GetTutoData((Dictionary<string, object>)((Dictionary<string, object>)Tutolist[i])["@attributes"]);
            if (_data != null)
            {
                // Entries without a Kind, or with a kind not handled in GetTutoData, are left out,
                // so list positions count only accepted steps.
                TutoDataList.Add(_data);
            }
        }

        TutoDelList.Clear();
        // After this the table is null, so GetTutoData works only during this method.
        TutoDelList = null;
    }

    TutoData GetTutoData(Dictionary<string, object> _data)
    {
        // An entry without a Kind gives null and is skipped by the caller.
        if (!_data.ContainsKey("Kind"))
        {
            return null;
        }

        TutoKind kind = (TutoKind)JsonDecode.toInt("Kind", _data);
        int index = 0;

        if (_data.ContainsKey("Index"))
        {
            index = JsonDecode.toInt("Index", _data);
        }

        // Text is read without a key check, so every entry that has a Kind must also have Text, or
        // a KeyNotFoundException is thrown.
        object text = _data["Text"];
        TutoData data = null;
        TutoUpdateDel StartDel = null, UpdateDel = null, EndDel = null;

        if (_data.ContainsKey("Start"))
        {
            // A delegate number that is not in the table throws KeyNotFoundException.
            StartDel = TutoDelList[JsonDecode.toInt("Start", _data)];
        }
        if (_data.ContainsKey("Update"))
        {
            UpdateDel = TutoDelList[JsonDecode.toInt("Update", _data)];
        }
        if (_data.ContainsKey("End"))
        {
            EndDel = TutoDelList[JsonDecode.toInt("End", _data)];
        }

        switch (kind)
        {
            case TutoKind.TALK_TUTO:
                data = new TutoData(kind, index, System.Convert.ToString(text));
                break;
            case TutoKind.TOUCH_BTN:
                // For button steps, Text holds the button slot number.
                int _num = System.Convert.ToInt32(text);
                if (_num == 7)
                {
                    // Slot 7 is raycast through the world map camera instead of the GUI camera.
                    data = new TutoData(kind, _num, CameraManager.instance.WorldMapCamera.camera);
                }
                else
                {
                    data = new TutoData(kind, _num);
                }

                if (_num == 3)
                {
                    // Slot 3 has its arrow position raised by 170 units on y.
                    data.TutoPosChange = new Vector3(0, 170f, 0);
                }
                break;
            case TutoKind.TUTO_END:
            case TutoKind.TUTO_STARTPOINT:
                data = new TutoData(kind);
                // An Index of 1 on these kinds sets NoTouch.
                data.NoTouch = (index == 1);
                break;
            case TutoKind.TUTO_DELAY:
                // For delay steps, Text holds the delay in seconds.
                data = new TutoData(kind, System.Convert.ToSingle(text));
                break;
        }

        if(data != null)
        {
            data.set_Del(StartDel, UpdateDel, EndDel);
        }
        return data;
    }

    Dictionary<int, TutoUpdateDel> TutoDelList = new Dictionary<int, TutoUpdateDel>();

    #region tuto kind

    void SetTutoUiActive()
    {
        // Shows only the overlay for the current kind: the talk panel for TALK_TUTO, and the arrow
        // plus the touch collider for TOUCH_BTN; every other kind hides all three.
        tutoui.gameObject.SetActive(NowTuto.kind == TutoKind.TALK_TUTO);
        TutoArrow.gameObject.SetActive(NowTuto.kind == TutoKind.TOUCH_BTN);
        TouchColider.gameObject.SetActive(NowTuto.kind == TutoKind.TOUCH_BTN);
    }

    void TutoTalkDraw()
    {
        SetTutoUiActive();
        tutoui.DataSetting(NowTuto);
    }

    void TutoArrowDraw()
    {
        SetTutoUiActive();
        TutoArrow.DataSetting(NowTuto);
    }
    #endregion

    #region tutoEvent
    public bool Party1Point2NullCheck()
    {
        // True when slot 2 of the first party is empty, meaning its unit ID is 0.
        return UserMain.instance.userPartyDataArr[0].getPartyUnitID(2) == 0;
    }

    public bool UnitEvolutionCheck()
    {
        UnitData focusUnit = UserMain.instance.userPartyDataArr[0].getUnitData(0);
        // Succeeds only when the first party's first unit has exactly 3 stars and every material
        // listed for its evolution can be matched.
        if (focusUnit.starNum == 3)
        {
            int[] tutoData = focusUnit.getEvolutionConsumeUnit();
            Dictionary<int, bool> usedIndex = new Dictionary<int, bool>();
            Dictionary<int, UnitData> unitIndex = UserMain.instance.get_UnitDataDic();
            // Checks the first five material IDs; an ID of 0 or less means there is no material in
            // that slot.
            for (int i = 0; i < 5; i++)
            {
                int needUnitId = tutoData[i];
                if (needUnitId > 0)
                {
                    bool unitCheck = false;
                    foreach (KeyValuePair<int, UnitData> unitData in unitIndex)
                    {
                        // Each material must be a separate unit that is not in a party. usedIndex
                        // stops one unit from being counted twice, so a need of [101, 101, 0, 0,
                        // 0] requires two different units with table ID 101.
                        if (unitData.Value.tableID == needUnitId && !UserMain.instance.isPartyUnit(unitData.Key) && !usedIndex.ContainsKey(unitData.Value.unitIndex))
                        {
                            usedIndex.Add(unitData.Value.unitIndex, true);
                            unitCheck = true;
                            break;
                        }
                    }
                    if (!unitCheck)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        return false;
    }

    void EvolutionUnitFocus()
    {
        UnitData focusUnit = UserMain.instance.userPartyDataArr[0].getUnitData(0);
        UnitUiManager.instance.MoveScrollPos(focusUnit);
    }

    void DayDayEvent()
    {
        // Queues popups: one for pending DateCon entries, and two more only for the KR locale.
        if (MissionManager.instance.DateConCount > 0)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.DateConPopup, new PopupData(string.Empty));
        }

        if (UserMain.instance.newUserRwd > 0 && GameData.LocaleCode == LOCALCODE.KR)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.DayDayEventPopup, new PopupData(PopupType.Notice, URLData.Day5EventURL));
        }

        if (GameData.LocaleCode == LOCALCODE.KR)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.ImgUrlPopup, new PopupData(PopupType.Notice, URLData.FirstUserURL));
        }
    }

    void EvolutionTutoStart()
    {
        // Queues a follow-up run at start point 11, which TutoEnd starts after the current run
        // ends.
        TutoNextStart = 11;
    }

    void UnitListLastFocus()
    {
        Dictionary<int, UnitData> unitDic = UserMain.instance.get_UnitDataDic();
        foreach (KeyValuePair<int, UnitData> unitData in unitDic)
        {
            // Scrolls to the first owned Normal unit that is not in a party, in the dictionary's
            // enumeration order.
            if (!UserMain.instance.isPartyUnit(unitData.Key) && unitData.Value.unitType == UnitType.Normal)
            {
                UnitUiManager.instance.MoveScrollPos(unitData.Value);
                break;
            }
        }
    }

    void GetTicket()
    {
        UserMain.instance.addPlayerPoint(MoneyType.Unit_Ticket, 1);
    }
    #endregion

    #region TextView
    public void CreateTextView(string[] _textdata, TutoTextEndDel _del)
    {
        // The text view is created on first use and reused afterwards.
        if (textView == null)
        {
            GameObject textviewClone = Instantiate(TextView_Prefab) as GameObject;
            textView = textviewClone.GetComponent<TutoTextView>();
        }

        textView.DrawTextView(_textdata, _del);
    }
    #endregion
}

public delegate void TutoUpdateDel();

/// <summary>
/// One tutorial step: its kind, its payload (text, unit index, button slot or delay), the camera
/// used for hit tests, and optional Start, Update and End callbacks.
/// </summary>
public class TutoData
{
    public Camera UiCameara;
    public int UnitIndex;
    public int TouchIndex;

    public string text = string.Empty;

    public TutoKind kind;

    public TutoUpdateDel start;
    public TutoUpdateDel update;
    public TutoUpdateDel end;

    public Vector3 TutoPosChange = Vector3.zero;
    public float NextDelay;
    public bool NoTouch;

    public TutoData()
    {
    }

    public TutoData(TutoKind _kind)
    {
        kind = _kind;
    }

    public TutoData(TutoKind _kind, int _touchindex, Camera _UiCameara)
    {
        kind = _kind;
        TouchIndex = _touchindex;
        UiCameara = _UiCameara;
    }

    public TutoData(TutoKind _kind, int _touchindex)
    {
        kind = _kind;
        TouchIndex = _touchindex;
        // Button steps built this way raycast through the GUI camera.
        UiCameara = CameraManager.instance.GUICamera;
    }

    public TutoData(TutoKind _kind, int _touchindex, TutoUpdateDel _startDel, TutoUpdateDel _updateDel, TutoUpdateDel _endDel)
    {
        kind = _kind;
        TouchIndex = _touchindex;
        UiCameara = CameraManager.instance.GUICamera;
        set_Del(_startDel, _updateDel, _endDel);
    }

    public TutoData(TutoKind _kind, int _unitIndex, string _text, TutoUpdateDel _startDel, TutoUpdateDel _updateDel, TutoUpdateDel _endDel)
    {
        kind = _kind;
        text = _text;
        UnitIndex = _unitIndex;
        set_Del(_startDel, _updateDel, _endDel);
    }

    public TutoData(TutoKind _kind, int _unitIndex, string _text)
    {
        kind = _kind;
        text = _text;
        UnitIndex =_unitIndex
        ;
    }

    public TutoData(TutoKind _kind, string _text)
    {
        kind = _kind;
        text = _text;
    }

    public TutoData(TutoKind _kind, string _text, TutoUpdateDel _startDel, TutoUpdateDel _updateDel, TutoUpdateDel _endDel)
    {
        kind = _kind;
        text = _text;
        set_Del(_startDel, _updateDel, _endDel);
    }

    public TutoData(TutoKind _kind, float _delayTime)
    {
        kind = _kind;
        NextDelay = _delayTime;
    }

    public TutoData(TutoKind _kind, float _delayTime, bool _noTouch)
    {
        kind = _kind;
        NextDelay = _delayTime;
        NoTouch = _noTouch;
    }

    public void set_Del(TutoUpdateDel _startDel, TutoUpdateDel _updateDel, TutoUpdateDel _endDel)
    {
        start = _startDel;
        update = _updateDel;
        end = _endDel;
    }

    public GameObject touchObj
    {
        // Looks up the button registered in the manager's slot table, so it is null until that
        // button calls AddTutoBtn.
        get { return TutoManager.instance.TutoObject[TouchIndex]; }
    }

    public void Update()
    {
        if (update != null)
        {
            update();
        }
    }

    public void Start()
    {
        if (start != null)
        {
            start();
        }
    }

    public void End()
    {
        if (end != null)
        {
            end();
        }
    }

    public bool TouchCheck()
    {
        // An unregistered button never counts as touched.
        if (touchObj == null)
        {
            return false;
        }

        // Casts a ray from the step's camera through the pointer and checks every hit, so other
        // colliders in front do not hide the target button.
        Ray ray = UiCameara.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hitInfo = Physics.RaycastAll(ray, Mathf.Infinity);
        for (int i = 0; i < hitInfo.Length; i++)
        {
            if (hitInfo[i].transform.gameObject == touchObj)
            {
                return true;
            }
        }

        return false;
    }
}
