/*
 * Tracks progress counters for regular and date missions, marks which missions were already
 * rewarded, and keeps the HUD's pending-mission number current. Server lists enter through
 * SettingMissionAllData, which builds the mission dictionaries once through InitMission, flags
 * rewarded entries per type and feeds each ExeCnt into MissionCntCheck or DateMissionCntCheck.
 * Every stored count change ends in MissionSuccessCount, which sums three clear counts and calls
 * UIManager only when the sum changed. As a side effect, those counts fill MissionSuccessList and
 * SetSuccesList, which CheckMissionSuccess later empties by sending reward requests and showing
 * popups. All access goes through the lazily created instance property.
 */
using System.Collections.Generic;

public class MissionManager
{
    /// <summary>
    /// Written only by DecodeDateConCheck, which resets it to 0 before reading and again if any
    /// exception is thrown.
    /// </summary>
    private int         m_DateConCount;                         // 데이트 상태
    /// <summary>
    /// Holds the whole packed MsnIdx of the in-progress date mission, not just its key bits, and is
    /// not reset on failure.
    /// </summary>
    private int         m_DateConIndex;                         // 데이트 인덱스

    /// <summary>
    /// Once set, InitMission returns at once, so the mission dictionaries are built a single time
    /// for the singleton even though SettingTotalMissionData calls InitMission on every server
    /// list.
    /// </summary>
    private bool        tempInitCheck;                                                      // 미션 리스트 초기화 유무
    public bool NoCheckFlag = true;
    /// <summary>
    /// Indexed by (int)MissionType, so every mission type used here must cast to a value below 100.
    /// </summary>
    private int[]       UserMissionClearCnt = new int[100];             // 일반미션 항목별 완료 갯수
    private int[]       DateMissionClearCnt = new int[100];             // 데이트미션 항목별 완료 갯수
    private Dictionary<int, MissionData> m_totalMission     = new Dictionary<int, MissionData>();        // 일반미션
    private Dictionary<int, MissionData> m_dateMissionList  = new Dictionary<int, MissionData>();        // 데이트미션
    /// <summary>
    /// Counts are never negative, so -1 makes the first MissionSuccessCount call always push its
    /// total to the HUD, even when that total is 0.
    /// </summary>
    private int         MissionCountSave = -1;                      // 미션 갯수 비교용
    /// <summary>
    /// Popped by CheckMissionSuccess, so missions are sent in reverse order of pushing.
    /// </summary>
    private Stack<MissionData>      MissionSuccessList  = new Stack<MissionData>();     // 보상 받지 않은 리스트
    private Queue<UnitSetTable>     SetSuccesList       = new Queue<UnitSetTable>();    // 도감 완료 리스트
    
    // 싱글톤
    private static MissionManager m_pData        = null;
    /// <summary>
    /// Private so the only way to get an object is the instance property.
    /// </summary>
    private MissionManager() { }
    
    #region 서버 미션성공 리시브
    // 모든 미션 세팅
    public void SettingMissionAllData(int _MissionKind, Dictionary<string, object> _data)
    {
        // Kinds 0 and 1 read the same MsnLst key, and the kind only decides which receive check
        // runs per item; any other kind just recounts.
        if(_MissionKind == 0)
        {
            SettingTotalMissionData(_MissionKind, (List<object>)_data["MsnLst"]);
        }
        else if(_MissionKind == 1)
        {
            SettingTotalMissionData(_MissionKind, (List<object>)_data["MsnLst"]);
        }
        MissionSuccessCount();
    }

    // 일반미션 리스트 저장
    public void SettingTotalMissionData(int _kind, List<object> _data)
    {
        // Only the first call builds the dictionaries; later calls keep the existing MissionData
        // objects and their flags.
        InitMission();
        foreach (object _item in _data)
        {
            Dictionary<string, object> _ItemData = (Dictionary<string, object>)_item;
            int _msgIdx = JsonDecode.toInt("MsnIdx", _ItemData);
            int _complete = JsonDecode.toInt("Complete", _ItemData);
            if (_kind == 0)
            {
                // Kind 0 routes to the regular list, and every other kind is treated as a date
                // mission.
                TypeIndexReceiveCheck(_msgIdx, JsonDecode.toInt("ExeCnt", _ItemData), _complete);
            }
            else
            {
                DateTypeIndexReceiveCheck(_msgIdx, JsonDecode.toInt("ExeCnt", _ItemData), _complete);
            }
        }
    }

    // 서버에서 일반 미션 성공갯수 리시브
    public void TypeIndexReceiveCheck(int _msgTdx, int _ExeCnt, int _Complete)
    {
        // Unknown indices are dropped without touching the counter.
        if(!TotalMission.ContainsKey(_msgTdx))
        {
            return;
        }
        MissionType _type = TotalMission[_msgTdx].missionType;
        foreach(KeyValuePair<int, MissionData> _item in TotalMission)
        {
            if(_type == _item.Value.missionType)
            {
                // Within the reported type, lower indices count as already rewarded, and Complete
                // 1 flags the whole type. Example: indices 101, 102, 103 with 102 reported and
                // Complete 0 flags only 101, while Complete 1 flags all three. Flags are only ever
                // set true here.
                if(_item.Value.Index < _msgTdx || _Complete == 1)
                {
                    _item.Value.ReceiveItemFlag = true;
                }
            }
        }
        // ExeCnt then passes the no-decrease rule, so a smaller server value than the stored one
        // is ignored.
        MissionCntCheck(_type, _ExeCnt);
    }

    // 서버에서 데이트 미션 성공갯수 리시브
    public void DateTypeIndexReceiveCheck(int _msgTdx, int _ExeCnt, int _Complete)
    {
        if (!DateMissionList.ContainsKey(_msgTdx))
        {
            return;
        }
        DateMissionType _type = DateMissionList[_msgTdx].datemissionType;
        foreach (KeyValuePair<int, MissionData> _item in DateMissionList)
        {
            if (_type == _item.Value.datemissionType)
            {
                if (_item.Value.Index < _msgTdx || _Complete == 1)
                {
                    _item.Value.ReceiveItemFlag = true;
                }
            }
        }
        // Same flow as the regular list, using the date counters and date type.
        DateMissionCntCheck(_type, _ExeCnt);
    }
    #endregion
    #region 미션체크
    // 일반미션 체크
    public void AddMissionCntCheck(MissionType _type, int _Cnt)        //미션타입을 증가시키는 방식
    {
        // Turns a delta into an absolute value. Example: stored 3 and _Cnt 2 pass 5. A negative
        // delta gives a smaller value and is dropped.
        MissionCntCheck(_type, UserMissionClearCnt[(int)_type] + _Cnt);
    }

    // 일반 미션체크
    public void MissionCntCheck(MissionType _type, int _Cnt)           // 카운트를 대입하는 방식, 기존 카운드보다 작은수의 데이타가 들어오면 패스
    {
        // PlayeLv ignores _Cnt and copies the current player level. Types not listed store nothing
        // but still trigger the recount.
        switch (_type)
        {
            case MissionType.PlayeLv:
                UserMissionClearCnt[(int)_type] = UserMain.instance.playerLv;
                break;
            //기존 카운트보다 작은 수가 들어오면 저장안함
            case MissionType.GetUnit_1:
            case MissionType.GetUnit_2:
            case MissionType.GetUnit_3:
            case MissionType.GetUnit_4:
            case MissionType.GetUnit_5:
            case MissionType.GetUnit_6:
            case MissionType.UnitLv:
            case MissionType.WorldClear:
            case MissionType.UnitEvolution:
            case MissionType.UnitLvCnt:
            case MissionType.EnchantLvCnt:
            case MissionType.FriendGift:
            case MissionType.Monster_Sum:
            case MissionType.BrkLmtCnt:
            case MissionType.MonRefCnt:
            case MissionType.SkillUp:
            case MissionType.ItemGet_1:
            case MissionType.ItemGet_2:
            case MissionType.ItemGet_3:
            case MissionType.ItemGet_4:
            case MissionType.ArtRefCnt:
            case MissionType.ArtRef:
            case MissionType.RankTotalWin:
            case MissionType.RankContinueWin:
            case MissionType.FriendCnt:
            case MissionType.Guild_SendGift:
            case MissionType.Guild_Point:
                // An equal or lower value returns before the recount. Example: stored 5 with 5
                // does nothing, while 7 stores 7 and recounts.
                if (UserMissionClearCnt[(int)_type] >= _Cnt)
                {
                    return;
                }
                UserMissionClearCnt[(int)_type] = _Cnt;
                break;
        }
        MissionSuccessCount();
    }

    // 외부 사용 미션달성 카운트 리턴
    public int GetMissionCnt(MissionType _type)
    {
        return UserMissionClearCnt[(int)_type];
    }
    #endregion
    #region 데이트 미션 체크
    // 데이트 미션 체크
    public void AddDateMissionCntCheck(DateMissionType _type, int _Cnt = 1)
    {
        DateMissionCntCheck(_type, DateMissionClearCnt[(int)_type] + _Cnt);
    }

    // 데이트 일반 미션 체크
    public void DateMissionCntCheck(DateMissionType _type, int _Cnt)           // 카운트를 대입하는 방식, 기존 카운드보다 작은수의 데이타가 들어오면 패스
    {
        // Date types not listed store nothing but still fall through to the recount.
        switch (_type)
        {
            //기존 카운트보다 작은 수가 들어오면 저장안함
            case DateMissionType.Stage_Clear:
            case DateMissionType.Pvp_Play:
            case DateMissionType.TimeDungeon_Clear:
            case DateMissionType.Unit_LevelUp:
            case DateMissionType.Cube_LevelUp:
            case DateMissionType.ArtRefCnt:
            case DateMissionType.Friend_Gift:
            case DateMissionType.DateMission_AllClear:
                if (DateMissionClearCnt[(int)_type] >= _Cnt)
                {
                    return;
                }
                DateMissionClearCnt[(int)_type] = _Cnt;
                break;
        }
        MissionSuccessCount();
    }

    // 외부 사용 미션달성 카운트 리턴
    public int GetDateMissionCnt(DateMissionType _type)
    {
        return DateMissionClearCnt[(int)_type];
    }
    #endregion

    // 미션 갯수 체크해서 갯수가 바뀔시 HUD업데이트 시킴
    public void MissionSuccessCount()
    {
        // The HUD number is the count of regular mission types with a pending reward, plus date
        // types, plus completed unit sets.
        int _Cnt = 0;
        _Cnt += TotalMissionClearCount();
        _Cnt += DateMissionClearCount();
        _Cnt += bookClearCount();
        // Comparing with the saved total avoids repeated UI updates when nothing changed.
        if(MissionCountSave != _Cnt)
        {
            UIManager.instance.UpdateMissionCount(_Cnt);
            MissionCountSave = _Cnt;
        }
    }

    // 일반미션 완료체크, 미션성공 스택 쌓음
    public int TotalMissionClearCount()
    {
        int _Cnt = 0;
        // Records each mission type once, so a type counts once however many of its missions are
        // pending. Example: two ready missions of type A and one of type B give 2.
        Dictionary<int, bool> _bGoodsMissionList = new Dictionary<int,bool>();      // 임시 체크용
        foreach (KeyValuePair<int, MissionData> _item in TotalMission)
        {
            MissionData _msg = _item.Value;
            if (_msg.SuccessCheck && !_msg.ReceiveItemFlag)
            {
                if (!_bGoodsMissionList.ContainsKey((int)_msg.missionType))
                {
                    _bGoodsMissionList[(int)_msg.missionType] = true;
                    _Cnt++;
                }
                // Unsent successes are pushed on every call, and nothing here removes an earlier
                // push of the same mission.
                if (!_msg.SendFlag)
                {
                    MissionSuccessList.Push(_msg);
                }
            }
        }
        return _Cnt;
    }

    // 데이트미션 완료체크, 미션성공 스택 쌓음
    public int DateMissionClearCount()
    {
        int _Cnt = 0;
        Dictionary<int, bool> MissionCheck = new Dictionary<int, bool>();
        foreach (KeyValuePair<int, MissionData> _item in DateMissionList)
        {
            MissionData _msg = _item.Value;
            if (_msg.SuccessCheck && !_msg.ReceiveItemFlag)
            {
                if (!MissionCheck.ContainsKey((int)_msg.datemissionType))
                {
                    MissionCheck[(int)_msg.datemissionType] = true;
                    _Cnt++;
                }
                if (!_msg.SendFlag)
                {
                    MissionSuccessList.Push(_msg);
                }
            }
        }
        // Runs after the loop and may push the all-clear mission onto the stack, but that mission
        // is not added to the returned count.
        DateMissionAllClearCheck();
        return _Cnt;
    }
    
    // 도감 완료체크, 도감 성공 리스트 쌓음
    public int bookClearCount()
    {
        int _maxCnt = TableDataManager.instance.GetUnitSetTableMax();
        int _bookCnt = 0;
        Queue<UnitSetTable> _SetList = new Queue<UnitSetTable>();
        // Walks set ids from 1 up to the table maximum, inclusive.
        for (int _id = 1; _id <= _maxCnt; _id++)
        {
            UnitSetTable _set = TableDataManager.instance.getUnitSetTable(_id);

            // Counts sets whose mission condition is met but which the user does not yet have
            // recorded as complete.
            if (_set.MissionSuccessCheck() && !UserMain.instance.CheckMonBookComplete(_set.id))
            {
                _bookCnt++;
                // Only sets not yet opened are queued for the success popup, though opened ones
                // still count.
                if (!_set.OpenFlag)
                {
                    _SetList.Enqueue(_set);
                }
            }
        }
        // Moves the local results into the member queue in the same order, after earlier entries.
        while (_SetList.Count > 0)
        {
            SetSuccesList.Enqueue(_SetList.Dequeue());
        }
        return _bookCnt;
    }

    // 길드포인트 퀘스트 업데이트, 미션체크까지 함
    public void SetGuildPointQuest(int _point)
    {
        // Stores the point value first, then sends the stacked rewards and popups, then recounts
        // for the HUD.
        MissionCntCheck(MissionType.Guild_Point, _point);
        CheckMissionSuccess();
        MissionSuccessCount();
    }

    // 미션 성공처리 스택에 쌓인것 처리, 미션, 도감
    public void CheckMissionSuccess()
    {
        if(MissionSuccessList.Count > 0)
        {
            while (MissionSuccessList.Count > 0)
            {
                // Pops from the top, so the most recently pushed mission is sent first.
                MissionSuccessList.Pop().SendServerGetReward();
            }
        }
        if(SetSuccesList.Count > 0)
        {
            while(SetSuccesList.Count > 0)
            {
                SetSuccesList.Dequeue().SuccessPopup();
            }
        }
    }

    // 데이트 미션인 데미션 완료체크
    private void DateMissionAllClearCheck()
    {
        // flag starts true and turns false if any other date mission is unfinished or an all-clear
        // mission has already succeeded.
        MissionData MissionAllData = null;
        bool flag = true;
        foreach (KeyValuePair<int, MissionData> _item in DateMissionList)
        {
            MissionData _msg = _item.Value;
            if(_msg.datemissionType == DateMissionType.DateMission_AllClear)
            {
                if (!_msg.SuccessCheck)
                {
                    MissionAllData = _msg;
                }
                else
                {
                    flag = false;
                }
            }
            else
            {
                if (!_msg.SuccessCheck)
                {
                    flag = false;
                }
            }
        }
        // Pushes the last unfinished all-clear mission only when every other date mission
        // succeeded. An empty list leaves MissionAllData null, so nothing is pushed.
        if(flag == true && MissionAllData != null)
        {
            MissionSuccessList.Push(MissionAllData);
        }
    }

    // 화면에서 나타나지 않는, 전에 데이트했는지 체크하기위해서 쓰임
    public int DateConCount { get { return m_DateConCount; } }

    // 어떤데이트 했는지 체크용
    public int DateConIndex { get { return m_DateConIndex; }}

    // 로그인후 먼저 데이트정보 가져옴
    public void DecodeDateConCheck(Dictionary<string, object> _data)
    {
        // Any failure, such as a missing key or a bad cast, is swallowed and leaves the count at
        // 0.
        try
        {
            m_DateConCount = 0;
            List<object> MissionList = (List<object>)_data["MsnLst"];
            for (int _list = 0; _list < MissionList.Count; _list++)
            {
                Dictionary<string, object> _msgItem = (Dictionary<string, object>)MissionList[_list];
                int _track = JsonDecode.toInt("MsnIdx", _msgItem);
                // The index packs category bits from bit 14 upward and kind bits from bit 7.
                // Example: 32901 = (2<<14)+(1<<7)+5 gives type 2, key 133, kind 1.
                int _type = _track >> 14;
                if (_type == 2)      // 데이트 타입
                {
                    int _key = _track - (_type << 14);
                    int _kind = _key >> 7;
                    if (_kind == 1)     // 데이트 완료인지 체크
                    {
                        int _complete = JsonDecode.toInt("Complete", _msgItem);
                        if (_complete == 0)
                        {
                            // 데이트 중이면 저장
                            JsonDecode.Decode(ref m_DateConCount, "ExeCnt", _msgItem);                           // 데이트 카운트값 받아옴
                            JsonDecode.Decode(ref m_DateConIndex, "MsnIdx", _msgItem);                           // 데이트 미션인덱스 값 받아옴
                        }
                        // Stops at the first date entry of kind 1, whether or not that entry was
                        // complete.
                        break;
                    }
                }
            }
        }
        catch
        {
            m_DateConCount = 0;
        }
    }

    // 싱글톤
    public static MissionManager instance
    {
        get
        {
            // The object is created on first access and the same one is returned afterwards.
            if (m_pData == null)
                m_pData = new MissionManager();
            return m_pData;
        }
    }

    // 초기화
    public void InitMission()
    {
        if (tempInitCheck) { return; }
        tempInitCheck = true;
        AddTotalMission();
        AddDateMission();
    }
    #region 미션리스트
    // 일반미션 리스트 TableDataManager에서 가져옴
    public void AddTotalMission()
    {
        // Clearing and rebuilding replaces every MissionData object, which discards any flags set
        // earlier.
        m_totalMission.Clear();
        foreach (KeyValuePair<int, MissionTable> _item in TableDataManager.instance.getTotalMission())
        {
            // Entries start with value 0, and this third argument is false for regular missions
            // but true in AddDateMission.
            m_totalMission.Add(_item.Key, new MissionData(_item.Key, 0, false));
        }
    }
    
    // 데이트미션 리스트 TableDataManager에서 가져옴
    public void AddDateMission()
    {
        m_dateMissionList.Clear();
        foreach (KeyValuePair<int, MissionTable> _item in TableDataManager.instance.getDateMissionList())
        {
            m_dateMissionList.Add(_item.Key, new MissionData(_item.Key, 0, true));
        }
    }
    #endregion

    #region MISSION_LIST
    // 일반미션
    public Dictionary<int, MissionData> TotalMission
    {
        // Returns the live dictionary, so callers share and can change the manager's state.
        get { return m_totalMission; }
    }

    // 데이트미션
    public Dictionary<int, MissionData> DateMissionList
    {
        get { return m_dateMissionList; }
    }
    #endregion
}
