/*
 * Edits the user's parties from the bottom panel: three party tabs, each with up to five slots
 * whose usable count depends on player level. Choosing a unit from the shared list either removes
 * it from the current party, places it in the first free slot, or enters a join state in which
 * tapping a slot places it there. A leader-select state lets a slot tap set the party leader.
 * Edits change the in-memory party data directly and set a dirty flag; OutMenu sends all parties
 * to the server and re-sorts the unit list only when something changed or a different tab was left
 * selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class BottomParty : BottomUIBase
{

    /// <summary>
    /// Set to the panel instance each time Init runs.
    /// </summary>
    public static BottomParty Now;
    /// <summary>
    /// NONE means slot taps just scroll the list to that slot's unit. PARTY_JOIN means a tap places
    /// the selected unit in the slot, and LEARDER_SELECT means a tap makes the slot's unit the
    /// leader.
    /// </summary>
    enum BottomPartyState
    {
        NONE,
        PARTY_JOIN,
        LEARDER_SELECT,
    }
    BottomPartyState state;

    public tk2dSprite JoinBtnTextImg;

    public List<UnitIconObj> UnitList;
    public List<tk2dUIItem> PartySelectBtn;
    int SelecIndex;
    public Transform SelectBackImg;
    public tk2dUIItem Leaderbtn;

    public List<tk2dUIItem> PartyListBtn;

    /// <summary>
    /// Set by any slot or leader change and cleared in OutMenu when the party data is sent.
    /// </summary>
    bool WebSendFlagPartyChange;

    public GameObject Party4Lock;
    public GameObject Party5Lock;

    public TextMesh[] partyText;

    /// <summary>
    /// Tracks whether the selected unit is in the current party; it starts true.
    /// </summary>
    bool PartyIsFlag = true;

    void Start()
    {
        PartySelectBtn[0].OnClick += TouchParty_1;
        PartySelectBtn[1].OnClick += TouchParty_2;
        PartySelectBtn[2].OnClick += TouchParty_3;

        for (int i = 0; i < PartyListBtn.Count; i++)
        {
            PartyListBtn[i].OnClickUIItem += PartyUnitSelect;
        }
        Leaderbtn.OnClick += TouchLearderSelect;

        // Slot 4 stays locked below player level 5 and slot 5 below level 10.
        Party4Lock.gameObject.SetActive(UserMain.instance.playerLv < 5);
        Party5Lock.gameObject.SetActive(UserMain.instance.playerLv < 10);

        for (int i = 0; i < partyText.Length; i++)
        {
            partyText[i].text = TextData.GlovalText[63] + (i + 1);
        }
    }
    void Update()
    {
        CheckUnitSelectChange();
    }

    public override void ChangeSelectUnit(UnitData _unitData)
    {
        base.ChangeSelectUnit(_unitData);
        SetState(BottomPartyState.NONE);
        
        PartyData _PartyData = UserMain.instance.userPartyDataArr[SelecIndex];
        bool PartyJoinFlag=_PartyData.isPartyUnit(_unitData.unitIndex);
        // The leader button is shown only while the selected unit belongs to the current party.
        // Because the flags differ here, !PartyIsFlag equals the new membership value.
        if (PartyIsFlag != PartyJoinFlag)
        {
            this.Leaderbtn.gameObject.SetActive(!PartyIsFlag);
            PartyIsFlag = PartyJoinFlag;
        }
    }

    public override void ChoiceUnit(UnitData _unitdata)
    {
        SetPartyUnitJoin(_unitdata);
        base.ChoiceUnit(_unitdata);
    }

    public override void Init()
    {
        base.Init();
        Now = this;
        SetParty(UserMain.instance.selectPartyIndex);
        SetState(BottomPartyState.NONE);
    }

    public override void RefalshChoiceIcon() {
        ChoiceImage(UnitList, "CommonIcon_42");
    
    
    }

    void SetState(BottomPartyState _state)
    {
        

        // An unchanged state returns at once, so the arrows are only refreshed on a real
        // transition.
        if (state == _state) { return; }

        bool _visible = _state != BottomPartyState.NONE;
        // Arrows appear over every unlocked slot in either non-NONE state.
        for (int i = 0; i < MaxPartyCount(); i++)
        {
            ArrowObjList[i].SetActive(_visible);
        }
        if (_state == BottomPartyState.LEARDER_SELECT)
        {
            PartyData _PartyData = UserMain.instance.userPartyDataArr[SelecIndex];
            // When selecting a leader, the current leader's slot and empty slots (unit index 0)
            // get no arrow.
            ArrowObjList[_PartyData.LeaderIndex].SetActive(false);
            for (int i = 0; i < ArrowObjList.Count; i++)
            {
                if (_PartyData.partyList[i] == 0)
                {
                    ArrowObjList[i].SetActive(false);
                }
            }
        }
        state = _state;
    }

    void SetPartyList()
    {
        PartyData _PartyData = UserMain.instance.userPartyDataArr[SelecIndex];
        // Slot icons are created on demand under each slot button, so UnitList grows to five
        // entries on the first call.
        for (int i = 0; i < 5; i++)
        {
            UnitData _UnitData = _PartyData.getUnitData(i);
            if (i >= UnitList.Count)
            {
                UnitList.Add(CreatePrefab(PartyListBtn[i].transform));
            }
            UnitList[i].SetUnit(_UnitData);
            UnitList[i].SetPartyImage(SelecIndex);
            
        }
        ChangeSelectUnit(UnitUiManager.instance.SelectUnitData);
        RefalshChoiceIcon();
    }

    /// <summary>
    /// The usable slot count comes from level thresholds in DefineClass. Players past the last
    /// threshold get all 5 slots.
    /// </summary>
    int MaxPartyCount() {
        if (UserMain.instance.playerLv < DefineClass.PartyNumLv[1])
        {
            return DefineClass.MAX_PARTYUNITNUMByLv[0];
        }
        else if (UserMain.instance.playerLv < DefineClass.PartyNumLv[2])
        {
            return DefineClass.MAX_PARTYUNITNUMByLv[1];
        }
        return 5;
    }

    void SetParty(int _index)
    {
        SelecIndex = _index;
        SetPartyList();
        // The highlight moves 100 units along x for each tab index.
        Vector3 pos = new Vector3(100 * _index - 1, 2, -0.1f);
        TransAni.position(SelectBackImg.gameObject).set(pos, 0.1f);
        SetState(this.state);

    }
    void SetPartyUnitJoin(UnitData _unit)
    {

        PartyData _PartyData = UserMain.instance.userPartyDataArr[SelecIndex];

        // A unit already in an unlocked slot is routed to that slot, which removes it from the
        // party.
        for (int i = 0; i < MaxPartyCount(); i++)
        {
            
            int astat = _PartyData.partyList[i];
            if (_unit.unitIndex == astat)
            {
                SetPartyUnitJoin(i);
                return;
            }
        }

        if (_unit.unitType != UnitType.Normal)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[36]);
            return;
        }

        // Otherwise the unit fills the first empty unlocked slot. If none is empty, the join state
        // waits for the player to tap a slot to replace.
        for (int i = 0; i < MaxPartyCount(); i++)
        {
            int astat = _PartyData.partyList[i];
            if (astat == 0)
            {
                SetPartyUnitJoin(i);
                return;
            }
        }

        SetState(BottomPartyState.PARTY_JOIN);

    }

    /// <summary>
    /// Always places UnitUiManager's selected unit, not a unit passed by the caller. Tapping the
    /// unit's own slot removes it unless it is the party's last member.
    /// </summary>
    void SetPartyUnitJoin(int _slot)
    {
        PartyData _PartyData = UserMain.instance.userPartyDataArr[SelecIndex];

        bool isSelf = false;
        int nowUnitIndex = UnitUiManager.instance.SelectUnitData.unitIndex;

        int oldPosition = -1;
        
        for (int i = 0; i < MaxPartyCount(); i++)
        {
            if (_PartyData.partyList[i] == nowUnitIndex)
            {

                if (i == _slot)
                {
                    isSelf = true;
                    int _partyUnitCount = _PartyData.GetPartyUnitCount();
                    if (_partyUnitCount <= 1)
                    {
                        PopUpManager.instance.addAlertPopDialog(TextData.UnitUI[10]);
                        return;
                    }
                }
                // The selected unit is taken out of its old slot first so it can be moved without
                // appearing twice.
                _PartyData.removePartyUnit(i);
                oldPosition = i;
                break;
                

            }
        }
        if (!isSelf)
        {
            UnitData oldPartyUint = null;
            // An occupied target slot is emptied and its unit's list entry redrawn.
            if (_PartyData.partyList[_slot] > 0)
            {
                oldPartyUint = _PartyData.getUnitData(_slot);
                _PartyData.removePartyUnit(_slot);
                UnitUiManager.instance.GetUnitObj(oldPartyUint.unitIndex).DrawRePartyCheck();
            }

            _PartyData.addPartyUnit(_slot, nowUnitIndex);
            
            
            // A unit that becomes the party's only member is made leader.
            if (_PartyData.GetPartyUnitCount() <= 1)
            {
                _PartyData.LeaderIndex = _slot;
            }
            // Moving a member onto an occupied slot swaps them. For example, with A in slot 0 and
            // B in slot 1, placing B in slot 0 removes B, evicts A, puts B in 0 and A in 1.
            if (oldPartyUint != null && _slot != oldPosition && oldPosition >= 0)
            {
                _PartyData.addPartyUnit(oldPosition, oldPartyUint.unitIndex);
            }
        }
        
        UnitUiManager.instance.GetUnitObj(nowUnitIndex).DrawRePartyCheck();


        WebSendFlagPartyChange = true;
        SetPartyList();
    }

    void SetPartyIndex(int _index)
    {
        // Empty slots cannot become leader, and choosing the current leader again changes nothing.
        if (UnitList[_index].unitdata == null) {
            return;
        }
        int OldLearderID = UserMain.instance.userPartyDataArr[SelecIndex].leaderID;
        
        
        
        PartyData _PartyData = UserMain.instance.userPartyDataArr[SelecIndex];

        if (_PartyData.LeaderIndex == _index)
        {
            return;
        }
        _PartyData.LeaderIndex = _index;

        // The previous leader's ID is read before LeaderIndex changes, so both the old and new
        // leader entries get redrawn.
        UnitUiManager.instance.GetUnitObj(OldLearderID).DrawRePartyCheck();
        UnitUiManager.instance.GetUnitObj(_PartyData.leaderID).DrawRePartyCheck();
        for (int i = 0; i < UnitList.Count; i++)
        {
            UnitList[i].SetPartyImage(SelecIndex);
        }
        WebSendFlagPartyChange = true;
    }

    public override void SetChoiceImageCheck(UnitData _unit)
    {

        base.SetChoiceImageCheck(_unit);

        PartyData pData = UserMain.instance.userPartyDataArr[SelecIndex];
        int unitIndex = _unit.unitIndex;
        // Choice image 2 marks a unit already in an unlocked slot of the current party, and 1
        // marks any other unit.
        for (int i = 0; i < MaxPartyCount(); i++)
        {
            if (pData.partyList[i] == unitIndex)
            {
                SetChoiceImage(2);
                return;
            }
        }
        SetChoiceImage(1);
    }

    public override string SetChoiceSpriteName(bool _add)
    {
        return _add ? "ButtonText_64" : "ButtonText_65";
    }

    #region Touch
    void TouchParty_1()
    {
        SetParty(0);
    }
    void TouchParty_2()
    {
        SetParty(1);
    }
    void TouchParty_3()
    {
        SetParty(2);
    }

    void PartyUnitSelect(tk2dUIItem _item)
    {
        // Only unlocked slots respond to taps. The tapped button's position gives the slot index.
        for (int i = 0; i < MaxPartyCount(); i++)
        {
            if (PartyListBtn[i] == _item)
            {
                if (state == BottomPartyState.NONE) {

                    UnitUiManager.instance.MoveScrollPos(UserMain.instance.userPartyDataArr[SelecIndex].getUnitData(i));
                
                }
                else if (state == BottomPartyState.PARTY_JOIN)
                {
                    SetPartyUnitJoin(i);
                }
                else if (state == BottomPartyState.LEARDER_SELECT)
                {
                    SetPartyIndex(i);
                }
                
                break;
            }
        }
    }

    void TouchLearderSelect()
    {

        PartyData _PartyData = UserMain.instance.userPartyDataArr[SelecIndex];
        int place = _PartyData.getSlot(UnitUiManager.instance.SelectUnitData.unitIndex);
        if (place < 0)
        {
            //파티원이 아니면 리더 설정 불가능
            return;
        }
        SetPartyIndex(place);
    }
    #endregion

    public override void OutMenu()
    {
        base.OutMenu();
        
        // Leaving the panel saves the viewed tab as the active party, even when no slots were
        // edited.
        if (WebSendFlagPartyChange || UserMain.instance.selectPartyIndex != SelecIndex)
        {
            UserMain.instance.selectPartyIndex = SelecIndex;
            WebSendFlagPartyChange = false;
            
            NetManager.instance.SendUnitPartyData(UserMain.instance.userPartyDataArr, SelecIndex);
            UnitUiManager.instance.SortList();
            UnitUiManager.instance.setListPosition();
            UnitUiManager.instance.MoveScrollPos(UnitUiManager.instance.SelectUnitData);
        }
    }


}
