/*
 * Runs the raid waiting room, showing five player slots with unit icon, nickname, list item and
 * join effect. BringIn builds the slot objects once, hides the main UI, publishes the static
 * instance and fills the slots from RaidManager.RoomUser. Other code sets the static Refesh flag;
 * Update consumes it, refills the slots and the secret-room controls, and when the room is full in
 * LOAD_WAIT starts a five-second countdown with input off. When that countdown ends, the UI is
 * dismissed, the room users go to BattleManager and the main state switches to raid battle
 * loading. Leaving goes through a confirmation popup, skipped under BetaGame, and sends a room-out
 * request.
 */
using UnityEngine;

public class RaidRoomUI : UIBase
{
    public GameObject UnitPrafab;
    public Transform UnitPraent;
    public GameObject IconPrefab;

    public ParticleSystem[] JoinEffect;
    public Transform[] UnitTransList;
    public tk2dUIItem OutBtn;

    bool InitFlag = false;
    /// <summary>
    /// Fixed at five slots; ObjectListCreate fills all five and DataSetting indexes them by
    /// RoomUser position, so RoomUser may hold at most five entries.
    /// </summary>
    RaidRoomListItem[] UserObjArray = new RaidRoomListItem[5];
    UnitIconObj[] UnitIconArray = new UnitIconObj[5];
    
    public tk2dUIItem InviteButton;
    public tk2dSprite LevelSprite;
    public TextMesh[] TextMeshList;

    public static RaidRoomUI instance = null;
    // Use this for initialization
    bool[] JoinFlag = new bool[5] { false, false, false, false, false };
    public float DelayTimer;

    public float StartDelayTimer;
    public tk2dSprite SecretBtnSprite;
    public tk2dUIItem SecretRoomStateBtn;

    public TextMesh Title_TextMesh;
    public TextMesh Info_TextMesh;

    public TextMesh[] NickName_Text;
    public GameObject[] WaitingBox;
    /// <summary>
    /// Static so any code can ask for a refresh; it is cleared before DataSetting, and a set while
    /// this runs is handled on the next frame.
    /// </summary>
    public static bool Refesh = false;
    void Start()
    {
        OutBtn.OnClick += TouchOutEvent;
        InviteButton.OnClick += PopupInviteFriend;
        SecretRoomStateBtn.OnClick += TouchRoomStateChange;
        SetTextMesh();
    }

    void SetTextMesh()
    {
        // TextMeshList needs at least four entries; entry 3 is overwritten on each refresh with
        // the room-state text.
        TextMeshList[0].text = TextData.RaidText[1];
        TextMeshList[1].text = TextData.RaidText[2];
        TextMeshList[2].text = TextData.RaidText[3];
        TextMeshList[3].text = TextData.RaidText[8];
    }
    // Update is called once per frame
    void Update()
    {
        if (Refesh)
        {
            Refesh = false;
            DataSetting();            
            TextMeshList[3].text = RaidManager.instance.roomState == RoomState.SECRET_ROOM ? TextData.RaidText[6] : TextData.RaidText[5];
            SecretBtnSprite.SetSprite(RaidManager.instance.roomState == RoomState.SECRET_ROOM ? "Item_03" : "Item_00");
            SecretRoomStateBtn.gameObject.SetActive(RaidManager.instance.roomState == RoomState.SECRET_ROOM);
            InviteButton.gameObject.SetActive(RaidManager.instance.roomState == RoomState.SECRET_ROOM);
            // Both conditions must hold: connected count at or above the room maximum and state
            // LOAD_WAIT. Each refresh that meets them resets the countdown to five seconds.
            if (RaidManager.instance.ConnectCount >= RaidManager.instance.RoomUserMaxCount)
                if (RaidManager.instance.roomState == RoomState.LOAD_WAIT)
                {
                    StartDelayTimer = 5f;
                    // Global tk2d input stays off until the countdown ends, and the invite and
                    // exit buttons are hidden so the room can't be left during loading.
                    tk2dUIManager.Instance.InputEnabled = false;
                    InviteButton.gameObject.SetActive(false);
                    OutBtn.gameObject.SetActive(false);
                }            
        }
        if (StartDelayTimer > 0f)
        {
            StartDelayTimer -= Time.deltaTime;
            // On expiry input is restored, then the UI is dismissed before RoomUser is passed to
            // BattleManager and the main state changes.
            if (StartDelayTimer <= 0f)
            {
                tk2dUIManager.Instance.InputEnabled = true;
                UIManager.instance.Dismiss_UI();
                BattleManager.instance.set_RaidUnit(RaidManager.instance.RoomUser);
                Main.instance.set_State(MainState.LoadRaidBattle);
            }
        }
    }

    public override void BringIn()
    {
        base.BringIn();
        // Slot objects are created only on the first BringIn and reused afterwards.
        if (InitFlag == false)
        {
            InitFlag = true;
            ObjectListCreate();
        }
        MainUiHide(true);
        // The static instance is cleared in backPopUp but not in Dismiss.
        instance = this;

        SetLevelsprite();
        DataSetting();

        Title_TextMesh.text = RaidManager.instance.stgData.stageName;
        Info_TextMesh.text = RaidManager.instance.stgData.stageInfo;
    }

    public override void Dismiss()
    {
        base.Dismiss();
        MainUiHide(false);
    }

    public override void backPopUp()
    {
        base.backPopUp();
        instance = null;
        MainUiHide(false);
    }


    /// <summary>
    /// The same flag goes to both calls: true from BringIn, false from Dismiss and backPopUp.
    /// </summary>
    void MainUiHide(bool _show)
    {
        UIManager.instance.hide_TopUI(_show);
        UIManager.instance.hide_BotBtn(_show);
    }

    public void ObjectListCreate()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = Instantiate(IconPrefab) as GameObject;
            Transform trans = obj.transform;
            trans.parent = UnitPraent;
            // Slots are 120 apart from -240, so indexes 0 to 4 sit at x -240, -120, 0, 120 and
            // 240, at z -1.
            float PosX = -240f + 120f * i;
            Vector3 pos = new Vector3(PosX, 0f, -1f);
            trans.localPosition = pos;
            trans.localScale = Vector3.one;
            UnitIconArray[i] = obj.GetComponent<UnitIconObj>();
            UnitIconArray[i].gameObject.SetActive(false);

            // The waiting box shares the icon's position; the nickname keeps the same x but moves
            // to y 75.
            WaitingBox[i].transform.localPosition = pos;
            pos.y = 75f;
            NickName_Text[i].transform.localPosition = pos;
            NickName_Text[i].text = string.Empty;

            
            // The list item prefab goes under UnitTransList[i], so that array also needs five
            // entries.
            obj = Instantiate(UnitPrafab) as GameObject;
            trans = obj.transform;
            trans.parent = UnitTransList[i];
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            UserObjArray[i] = obj.GetComponent<RaidRoomListItem>();
        }
    }

    public void DataSetting()
    {
        for (int i = 0; i < RaidManager.instance.RoomUser.Length; i++)
        {
            RaidUserData data = RaidManager.instance.RoomUser[i];
            UnitIconArray[i].gameObject.SetActive(data != null);
            WaitingBox[i].SetActive(data == null);
            // A null RoomUser entry is an empty slot: icon hidden, waiting box shown, nickname
            // cleared.
            if (data == null)
            {
                UnitIconArray[i].SetUnit(null);
                NickName_Text[i].text = string.Empty;
            }
            else
            {
                UnitIconArray[i].SetUnit(data.unit);
                NickName_Text[i].text = data.NickName;
            }
            // Each list item gets the same DelayTimer value along with its slot data.
            UserObjArray[i].SetData(data,DelayTimer);

            bool JoinCheck = (data != null);
            // Plays on both join and leave; since flags start false, slots already occupied at the
            // first fill also play the effect.
            if (JoinFlag[i] != JoinCheck)
            {
                JoinFlag[i] = JoinCheck;
                JoinEffect[i].Play();
            }
        }
    }


    void TouchOutEvent()
    {
        // Under BetaGame the result handler is called with Yes directly, so room-out is sent
        // without asking.
        if (RaidManager.BetaGame)
        {
            PopupResultRoomOut(PopResult.Yes, null);
        }
        else
        {
            PopupData data = new PopupData(PopupType.Choise, null, TextData.RaidText[15], PopupResultRoomOut);
            PopUpManager.instance.addPopDialog(PopUpUI.Normal, data);
        }
    }


    void PopupResultRoomOut(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            NetSockets.instance.SendRoomOut();
        }
    }

    void SetLevelsprite()
    {
        if (RaidManager.instance.level != LEVEL.NONE)
        {
            // The sprite index is the level's int value plus two; for example int value 1 gives
            // "BossRaid_03". LEVEL.NONE leaves the sprite unchanged.
            string LevelSpriteName = string.Format("BossRaid_0{0}", (int)RaidManager.instance.level + 2);
            LevelSprite.SetSprite(LevelSpriteName);
        }
    }
     

    public void RoomOut()
    {        
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        UIManager.instance.BringIn_UI(false);
    }

    void TouchRoomStateChange()
    {
        if (RaidManager.instance.roomState != RoomState.SECRET_ROOM)
            return;

        PopupData data = new PopupData(PopupType.Choise, string.Empty, TextData.RaidText[9], PopupResultRoomStageChange);
        PopUpManager.instance.addPopDialog(PopUpUI.Normal, data);
    }

    void PopupResultRoomStageChange(PopResult res,object o)
    {
        if (res != PopResult.Yes)
            return;
        // The state is checked again because it may change while the confirmation popup is open.
        if (RaidManager.instance.roomState != RoomState.SECRET_ROOM)
            return;
        NetSockets.instance.ReceiveRaidRoomRecruit();
        
    }

    void PopupInviteFriend()
    {
        // No result callback is given; the entered text is handled by the text-check delegate
        // instead.
        PopupData data = new PopupData(PopupType.Choise, "초대하기", "초대할 유저의 닉네임을 입력해주세요.", null);
        data.TextCheckDel = FriendIdCheck;
        PopUpManager.instance.addPopDialog(PopUpUI.InputPopup, data);
    }

    void FriendIdCheck(string _text, PopupTextCheckReturn _del)
    {
        // The entered text is sent as is, and the popup's delegate is always answered with true,
        // whatever the server returns.
        NetSockets.instance.SendFriendInvite(_text);
        if (_del != null)
        {
            _del(true);
        }
    }

}
