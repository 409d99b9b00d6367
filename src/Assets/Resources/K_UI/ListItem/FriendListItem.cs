/*
 * Drives one row of the friend list. setFriend stores the tab type, the friend record and a
 * callback, creates the unit icon once, and shows or hides controls per tab before filling text
 * and the gift state. Invite, accept, decline and confirmed removal are reported through eventDel,
 * while info and gift taps go straight to the network and popup managers. A gift may pass through
 * a confirmation popup and an image message before the server request, and the reply restarts the
 * cooldown and the once-per-second countdown in updateGiftTime. The current user's own row gets a
 * tinted background and loses the gift, cut and login-time elements.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendListItem : MonoBehaviour {
    FriendTap m_type;
    FriendData m_data;

    public tk2dSlicedSprite background;
    public tk2dUIItem btn_info;
    public TextMesh userTotalBattleTitle;
    public TextMesh userTotalBattleTxt;
    public TextMesh userLv;
    public TextMesh userName;

    PartyUnitIconObj unitIcon;

    public tk2dTextMesh listNumTxt;


    public tk2dUIItem btn_invite;
    public tk2dUIItem btn_cut;
    public tk2dUIItem btn_gift;
    public GameObject myIconSprite;
    public GameObject giftTxtSprite;
    public TextMesh giftTime;
    public tk2dSprite giftBtnSprite;
    public GameObject kakaoFriendMark;

    bool isGiftOn = false;
 

    //////////////
    public tk2dUIItem btn_yes;
    public tk2dUIItem btn_no;
    //////////////
    public GameObject logTimeObj;
    public TextMesh friend_LoginTime;

    public friendListItemEventDel eventDel;


    /// <summary>
    /// Colour components are in the 0–1 range, so this is RGB 225, 255, 14 out of 255. setMyData
    /// applies it only to the current user's row.
    /// </summary>
    private Color myBackGroundColor = new Color(225f / 255.0f, 1.0f, 14f / 255.0f);
    bool isMyData = false;
    /// <summary>
    /// Each handler is attached once for the object's lifetime. setFriend can refill the same row
    /// with new data without subscribing again.
    /// </summary>
    void Start()
    {
        btn_info.OnClick += () => TouchFriendInfo();

        btn_invite.OnClick += () => TouchInviteBtn();

        btn_yes.OnClick += () => TouchInviteYesBtn();
        btn_no.OnClick += () => TouchInviteNoBtn();
        btn_cut.OnClick += () => TouchCutFriendBtn();
        btn_gift.OnClick += () => TouchFriendGiftBtn();
        userTotalBattleTitle.text = TextData.FriendText[44];
    }

    public FriendData fData
    {
        get
        {
            return m_data;
        }
    }

    public void setMyData()
    {
        background.color = myBackGroundColor;
        btn_gift.gameObject.SetActive(false);
        btn_cut.gameObject.SetActive(false);
        logTimeObj.gameObject.SetActive(false);
        kakaoFriendMark.SetActive(false);
    }

    /// <summary>
    /// May be called repeatedly on one row. The unit icon is created only on the first call, and
    /// every visibility flag is set again so that a reused row drops the state of its previous tab.
    /// </summary>
    public void setFriend(FriendTap _listType, FriendData _data, int listNum, friendListItemEventDel del)
    {
        m_type = _listType;
        m_data = _data;
        eventDel = del;

        if (unitIcon == null)
        {
            // Loads the icon prefab from Resources and parents it to this row at local x -187. The
            // small negative z places it in front of the row.
            GameObject unitObjPrefab = (GameObject)GameObject.Instantiate(Resources.Load("K_UI/ListItem/PartyUnitIconObj"));
            unitObjPrefab.transform.parent = this.transform;
            unitObjPrefab.transform.localPosition = new Vector3(-187, 0, -0.1f);
            unitIcon = unitObjPrefab.GetComponent<PartyUnitIconObj>();
        }

        btn_invite.gameObject.SetActive(m_type == FriendTap.Find);
        btn_yes.gameObject.SetActive(m_type == FriendTap.Recive);
        btn_no.gameObject.SetActive(m_type == FriendTap.Recive);

        btn_gift.gameObject.SetActive(m_type == FriendTap.MyFriend);
        btn_cut.gameObject.SetActive(m_type == FriendTap.MyFriend);
        logTimeObj.SetActive(m_type == FriendTap.MyFriend);

        // Must come before the branch below. setMyData hides gift, cut and login time, overriding
        // what the tab checks above just turned on.
        isMyData = (_data.friendUserID == UserMain.instance.UserID);

        myIconSprite.SetActive(isMyData);

        btn_info.gameObject.SetActive(!isMyData);

        if (isMyData)
        {
            setMyData();
        }
        else
        {
            kakaoFriendMark.SetActive((m_type == FriendTap.MyFriend) && _data.isKakaoFriend);
        }

        // Hidden by default. updateGiftTime shows it again only for another user's row on the
        // MyFriend tab while the gift is on cooldown.
        giftTime.gameObject.SetActive(false);
        updatePageNum(listNum);

        updateGiftTime();
        updateFrendInfo();
    }
    public void updatePageNum( int nNum)
    {
        // The MyFriend tab shows the rank stored in the friend data. Other tabs show the position
        // passed in by the caller.
        if (m_type == FriendTap.MyFriend)
            listNumTxt.text = m_data.friendRank.ToString();
        else
            listNumTxt.text = nNum.ToString();
    }
    public void updateFrendInfo()
    {
        if(m_data == null)
        {
            return;
        }
        userTotalBattleTxt.text = m_data.totalBattlePoint.ToString();
        userLv.text = string.Format(TextData.GlovalText[11],m_data.friendLv);
        userName.text = m_data.nickName;

        unitIcon.set_PartyUnit(m_data.friendUnit);
        unitIcon.set_TouchEnable(false);
        

        // Only other users' rows on the MyFriend tab raise the icon to y 14 and fill the
        // login-time text.
        if (isMyData == false && m_type == FriendTap.MyFriend)
        {
            unitIcon.transform.localPosition = new Vector3(-187,14, -0.1f);
            friend_LoginTime.text = m_data.getLoginTimeString();            
        }
                    
    }

    /// <summary>
    /// Works as a polling loop. While the gift is disabled, it reschedules itself every second
    /// through Invoke to refresh the countdown text, and it stops once isGiftEnable turns true. The
    /// sprite and colour swap only happens when the shown state actually changes.
    /// </summary>
    void updateGiftTime()
    {
        if (isMyData == false && m_type == FriendTap.MyFriend)
        {
            isGiftOn = m_data.isGiftEnable;            
            
            if(giftTxtSprite.activeSelf != isGiftOn)
            {
                giftTxtSprite.SetActive(isGiftOn);
                giftBtnSprite.color = isGiftOn ? Color.white : Color.gray;
            }
            giftTime.gameObject.SetActive(!isGiftOn);

            if (!isGiftOn)
            {
                giftTime.text = m_data.getGiftTimeString();
                Invoke("updateGiftTime", 1.0f);
            }
        }
    }

    void TouchFriendInfo()
    {
        // The selection is stored before the request so that setSelectFriendPartyInfo in the reply
        // pairs the party data with this friend.
        FriendManager.instance.m_pSelectFriend = m_data;
        if (m_data != null)
            NetManager.instance.SendGetMonParies(m_data.friendUserID, reciveFreindPartyInfoDel);
    }

    void reciveFreindPartyInfoDel(Dictionary<string,object> _data)
    {        
        FriendManager.instance.setSelectFriendPartyInfo(_data);        
        // Closes the current UI before opening the friend info screen.
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.FriendInfoUI, SoundIndex.menu_button_1);
    }
    /// <summary>
    /// Invite and accept both report Yes. The listener tells them apart by the tab it built the row
    /// for.
    /// </summary>
    void TouchInviteBtn()
    {
        if (eventDel != null)
        {
            eventDel(this, PopResult.Yes);
        }
    }

    void TouchInviteYesBtn()
    {
        if (eventDel != null)
        {
            eventDel(this, PopResult.Yes);
        }
    }
    void TouchInviteNoBtn()
    {
        if (eventDel != null)
        {
            eventDel(this, PopResult.No);
        }
    }

    /// <summary>
    /// Asks for confirmation first. On Yes, cutFriendPopResult reports OK to the listener rather
    /// than Yes.
    /// </summary>
    void TouchCutFriendBtn()
    {
        if (eventDel != null)
        {
            PopupData popData = new PopupData(PopupType.Choise, null, string.Format(TextData.FriendText[50], m_data.nickName), cutFriendPopResult);
            PopUpManager.instance.addPopDialog(PopUpUI.Normal, popData);
        }
    }

    void cutFriendPopResult(PopResult res, object o)
    {
        if (res == PopResult.Yes)
        {
            eventDel(this, PopResult.OK);
        }
    }
    /// <summary>
    /// Does nothing while the gift is on cooldown. Otherwise there are three paths: a non-Kakao
    /// friend gets the gift request at once, and a Kakao friend first sees one of two confirmation
    /// popups, chosen by kakaoMsgOn.
    /// </summary>
    void TouchFriendGiftBtn()
    {        
        if(isGiftOn)
        {

            if (m_data.isKakaoFriend )
            {
                if( m_data.kakaoMsgOn )
                {
                    PopupData popData = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.FriendText[59], m_data.nickName), kakaoGiftMsgPopResult);
                    PopUpManager.instance.addPopDialog(PopUpUI.Normal, popData);                    
                }
                else
                {
                    PopupData popData = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.FriendText[66], m_data.nickName), kakaoGiftMsgNotSendPopResult);
                    PopUpManager.instance.addPopDialog(PopUpUI.Normal, popData);
                }
            }
            else
            {
                NetManager.instance.ReqSendFriendGift(m_data.idx, giftSendResultdel);
            }            
        }
    }


    void kakaoGiftMsgNotSendPopResult(PopResult res, object o)
    {
        if (res == PopResult.Yes)
        {
            NetManager.instance.ReqSendFriendGift(m_data.idx, giftSendResultdel);
        }
    }

    /// <summary>
    /// Builds a single-recipient list. The send result arrives in kakaoGiftMsgSendDel.
    /// </summary>
    void kakaoGiftMsgPopResult(PopResult res, object o)
    {
        if (res == PopResult.Yes)
        {
            List<KakaoMessageSendData> list = new List<KakaoMessageSendData>();
            list.Add(new KakaoMessageSendData(m_data.kakaoFriend));

            KakaoManager.instance.m_pMessageSender.SendImageKakaoMessage(list, 2120, kakaoGiftMsgSendDel);
        }
    }

    /// <summary>
    /// Reads only the first entry because exactly one recipient was sent. The gift request goes out
    /// only after the message succeeds; otherwise the message's error text is shown.
    /// </summary>
    void kakaoGiftMsgSendDel(List<KakaoMessageSendData> data)
    {
        if(data[0].sendSucess)
        {
            NetManager.instance.ReqSendFriendGift(m_data.idx, giftSendResultdel);
        }
        else
        {
            PopUpManager.instance.addAlertPopDialog(data[0].errorMsg);
        }        
    }

    void giftSendResultdel(Dictionary<string, object> data)
    {
        bool isSucess = true;
        // A reply without Status counts as success. With Status, ShowFriendResultPop shows the
        // outcome and decides whether it succeeded.
        if (data.ContainsKey("Status"))
        {
            int retNum = JsonDecode.toInt("Status", data);            
            isSucess = PopUpManager.instance.ShowFriendResultPop(retNum, -1);

            // A status of 813 also restarts the 12-hour cooldown and countdown, whatever
            // ShowFriendResultPop returned.
            if(retNum == 813)
            {
                //선물 하트 타임 12시간
                m_data.giftTime = TimeManager.instance.Now.AddHours(12);
                updateGiftTime();
            }
        }
        if (isSucess == true)
        {
            // Mission progress advances by one gift per successful send.
            MissionManager.instance.AddMissionCntCheck(MissionType.FriendGift, 1);
            MissionManager.instance.AddDateMissionCntCheck(DateMissionType.Friend_Gift, 1);

            //선물 하트 타임 12시간
            m_data.giftTime = TimeManager.instance.Now.AddHours(12);

            // The SwBell value from the reply is passed on as the new stamina amount.
            int SP_AP = JsonDecode.toInt("SwBell", data);

            UserMain.instance.updateSeverPoint(MoneyType.Stamina, SP_AP);
            

            // Restarts the countdown loop, which greys out the gift button until the new gift time
            // passes.
            updateGiftTime();
        }
    }
}
