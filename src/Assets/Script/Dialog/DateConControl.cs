/*
 * Runs a card-pick popup. Twelve cards are laid out in a grid. Once SelectList holds the count
 * MissionManager asks for, the OK button requests the mission reward from the server. The reply
 * gives one reward per picked card, and those rewards are animated on the picked cards. The
 * remaining cards are dealt random leftovers from the table data, with the picked rewards taken
 * out. TouchFlag gates the buttons: 0 before the request, 1 after the reply, and 2 lets OK close
 * the popup, which may then queue the event shop notice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//연애촬영 팝업

public class DateConControl : PopupControl
{
    /// <summary>
    /// Set in Start so other objects can reach the open popup; it holds the last instance that
    /// started.
    /// </summary>
    public static DateConControl instance;

    /// <summary>
    /// Starts with all twelve cards; when rewards are dealt, the two lists are read as the unpicked
    /// and the picked cards.
    /// </summary>
    public List<GameObject> NoSelectList = new List<GameObject>();
    public List<GameObject> SelectList = new List<GameObject>();

    public Transform CardParent;
    public GameObject CardPrefab;

    public TextMesh SelectText;
    public TextMesh PostGetTextInfo;
    public TextLabel InfoText;
    public tk2dUIItem OkBtn;

    public Transform RedTrans;
    /// <summary>
    /// Only 0 and 2 do anything in TouchOkBtn, and only 0 lets the exit button close;
    /// ReceiveDateMisson sets 1.
    /// </summary>
    public int m_TouchFlag = 0; //0 scout 1 scoutend 2 end

    public int TouchFlag
    {
        get { return this.m_TouchFlag; }
        set { this.m_TouchFlag = value; }
    }

    public GameObject GuardObj;

    public tk2dUIItem PopupClose;
    public TextMesh GetItemInfoText;

    public tk2dUIItem CloseButton;
    public tk2dSprite OkTextImage;

    private void Start()
    {
        instance = this;
        // The cards are built before InfoSetting wires the buttons, so NoSelectList is full before
        // any click.
        CreateCardListObject();
        InfoSetting();
    }

    private void Update()
    {
    }

    void CreateCardListObject()
    {
        for (int i = 0; i < 12; i++)
        {
            GameObject newObj = GameObject.Instantiate(CardPrefab) as GameObject;

            Transform newTr = newObj.transform;
            newTr.parent = CardParent;
            newTr.localScale = Vector3.one * 0.7f;

            // Example: i = 5 is column 1 and row 1, so x = 125 - 180 = -55 and y = 180 - 334 =
            // -154. The grid spans x from -180 to 195 and y from -334 to 26.
            float tX = i % 4 * 125 - 180;
            float tY = i / 4 * 180 - 334;

            newTr.localPosition = new Vector3(tX + 0.0f, tY + 0f, -10);

            NoSelectList.Add(newObj);
        }
    }

    void InfoSetting()
    {
        GetItemInfoText.text = TextData.MissionText[6];
        SelectText.text = string.Format(TextData.MissionText[4], MissionManager.instance.DateConCount);

        if (PostGetTextInfo != null)
        {
            PostGetTextInfo.text = TextData.MissionText[6];
        }

        if (InfoText != null)
        {
            InfoText.text = TextData.MissionText[5];
        }

        OkBtn.OnClick += TouchOkBtn;

        this.PopupClose.OnClick += TouchCloseBtn;

        CloseButton.OnClick += TouchExitButton;
    }

    //왼쪽 Ok버튼 클릭
    void TouchOkBtn()
    {
        // With flag 0, OK does nothing until the pick count equals DateConCount exactly. The
        // request uses DateConIndex and is answered through ReceiveDateMisson.
        if (this.TouchFlag == 0)
        {
            //서버에 보내서 데이터 셋팅.
            if (SelectList.Count == MissionManager.instance.DateConCount)
            {
                int eventOpenIndex = MissionManager.instance.DateConIndex;
                NetManager.instance.SendReceiveMissionItemGet((int)NetRequest.GetMissionItem, eventOpenIndex, ReceiveDateMisson);
            }
            else
            {
                return;
            }
        }
        else if (this.TouchFlag == 2)
        {
            popupClose();
        }
    }

    void ReceiveDateMisson(Dictionary<string, object> _data)
    {
        SelectText.fontSize = 24;
        SelectText.text = TextData.MissionText[6];

        // Flag 1 turns later OK presses and the exit button into no-ops; the OK button is also
        // hidden.
        this.TouchFlag = 1;

        OkBtn.gameObject.SetActive(false);

        // ItInfoLst is a comma-separated list read in the same order as SelectList, so it needs at
        // least as many entries as cards picked. Each entry splits on TextData.UnderLine into a
        // money type and a count.
        string[] itemInfos = JsonDecode.toString("ItInfoLst", _data).Split(',');

        // PostCnt grows by the number of entries in the list, including any beyond the picked
        // cards.
        UserMain.instance.PostCnt += itemInfos.Length; // 연애 촬영 지급 갯수 추가 

        List<DateConnectData> selectData = new List<DateConnectData>();

        for (int i = 0; i < SelectList.Count; i++)
        {
            string[] sItemInfos = itemInfos[i].Split(TextData.UnderLine);
            MoneyType moneyType = (MoneyType)Convert.ToInt32(sItemInfos[0]);
            int count = Convert.ToInt32(sItemInfos[1]);

            selectData.Add(new DateConnectData(moneyType, count));
            DateCardItem cardItem = SelectList[i].GetComponent<DateCardItem>();
           cardItem.SetCardMoveStart(i, SelectList.Count - 1, moneyType, count);
           cardItem.AnimaionStart();
        }

        // The leftover pool is the table list with one matching entry removed for each picked
        // reward.
        List<DateConnectData> NochoiceData = this.GetNoChoiceData(selectData);

        // Indexed by the money type value, so the ticket types must stay below 22. It records
        // whether a Unit_Ticket or Cube_Ticket has already been dealt.
        bool[] TicketResult = new bool[22];

        // Sorting puts the unpicked cards in reading order, top row first and left to right, so
        // dealing follows the grid.
        this.NoSelectList.Sort(NoSelectListSort);

        for (int i = 0; i < NoSelectList.Count; i++)
        {
            DateConnectData cardData = null;
            // Each draw removes its entry from the pool. A second ticket of a type already dealt
            // is dropped and another is drawn, so each ticket type lands on at most one unpicked
            // card. The pool must therefore hold enough entries for every unpicked card.
            while (true)
            {
                cardData = NochoiceData[UnityEngine.Random.Range(0, NochoiceData.Count)];
                NochoiceData.Remove(cardData);
                if (cardData.moneyType == MoneyType.Unit_Ticket || cardData.moneyType == MoneyType.Cube_Ticket)
                {
                    if (TicketResult[(int)cardData.moneyType] == false)
                    {
                        TicketResult[(int)cardData.moneyType] = true;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            DateCardItem cardItem = NoSelectList[i].GetComponent<DateCardItem>();
            // Unpicked cards pass 0 as the second argument and use the no-choice animation.
            cardItem.SetCardMoveStart(i, 0, cardData.moneyType, cardData.Count);
            cardItem.NoChoiceAnimaionStart();
        }
    }

    /// <summary>
    /// Comparator for List.Sort: equal y orders by x ascending, otherwise the larger y comes first.
    /// For example, a card at y 26 sorts before one at y -154.
    /// </summary>
    int NoSelectListSort(GameObject _a,GameObject _b)
    {
        Vector3 vA = _a.transform.localPosition;
        Vector3 vB = _b.transform.localPosition;

        if (vA.y == vB.y)
        {
            return vA.x.CompareTo(vB.x);
        }
        else
        {
            return vB.y.CompareTo(vA.y);
        }
    }

    //뒤에 No버튼 눌렀을때
    void TouchExitButton()
    {
        // Closing through this button is allowed only before the server request.
        if (this.TouchFlag != 0) { return; }

        popupClose();
    }

    void TouchCloseBtn()
    {        
        popupClose();
    }

    /// <summary>
    /// Closes through the base TouchOkButton. Then, for the KR locale with a positive
    /// EventShopIndex, it queues the event shop notice.
    /// </summary>
    void popupClose()
    {
        TouchOkButton();

        if (UserMain.instance.EventShopIndex > 0&&GameData.LocaleCode==LOCALCODE.KR)
        {
            //이벤트 샵 공지
            PopUpManager.instance.addPopDialog(PopUpUI.EventShopPopup, new PopupData(PopupType.Notice, string.Empty));
        }
    }

    //내가 선택 안한 데이터.
    List<DateConnectData> GetNoChoiceData(List<DateConnectData> _ChoiceData)
    {
        // Copies the table list into a new list, so the removals below leave the table's list
        // untouched.
        List<DateConnectData> NochoiceData = new List<DateConnectData>();

        List<DateConnectData> NoSave= TableDataManager.instance.GetDateConData();

        for (int i = 0; i < NoSave.Count; i++)
        {
            NochoiceData.Add(NoSave[i]);
        }

        for (int i = 0; i < _ChoiceData.Count; i++)
        {
            // Only the first match is removed per picked reward. The same type and count picked
            // twice removes two entries, and a picked reward with no match removes nothing.
            for (int j = 0; j < NochoiceData.Count; j++)
            {
                if (_ChoiceData[i].moneyType == NochoiceData[j].moneyType &&
                    _ChoiceData[i].Count == NochoiceData[j].Count)
                {
                    NochoiceData.Remove(NochoiceData[j]);
                    break;
                }
            }
        }

        return NochoiceData;
    }
}
