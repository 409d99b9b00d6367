/*
 * Runs the raid room-maker screen, where the player picks a difficulty, sees the entry cost and
 * then either quick-joins or creates a room. BringIn fills the stage text, asks the socket for
 * user counts, formats the level-cut labels and restores the level already stored in RaidManager.
 * The level buttons go through SetSelect, which writes the level back to RaidManager and redraws
 * the highlight and the cost. The join and create buttons record a NETKIND and run
 * CheckStageStart, whose server callback joins with that NETKIND. Update repeats the user-count
 * request every three seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaidRoomMakerUI : UIBase
{
    public TextMesh Title_TextMesh;

    public TextLabel Info_TextLabel;
    public TextLabel GetItem_TextLabel;

    public GameObject[] SelectObject;
    public tk2dUIItem[] TouchLevel;
    public TextLabel[] UserCountText;

    public tk2dUIItem FastJoinBtn;
    public tk2dUIItem RoomMakerBtn;
    public tk2dUIItem OutBtn;

    /// <summary>
    /// Set by the join or create button just before CheckStageStart, and read later in
    /// stageStartRecive, so it must be assigned before the server check is sent.
    /// </summary>
    NETKIND netkind;

    public tk2dTextMesh[] Point_Text;
    public tk2dSprite[] Point_Sprite;
    public TextMesh[] LevelCut_Text;

    float ConUserCheckTimer;

    // Use this for initialization
    void Start()
    {
        OutBtn.OnClick += TouchOutBtn;
        RoomMakerBtn.OnClick += TouchRoomCreate;
        FastJoinBtn.OnClick += TouchFastJoin;

        TouchLevel[0].OnClick += TouchLevelEasy;
        TouchLevel[1].OnClick += TouchLevelNormal;
        TouchLevel[2].OnClick += TOuchLevelHard;

    }

    // Update is called once per frame
    void Update()
    {
        ConUserCheckTimer += Time.deltaTime;
        // The timer is reset to zero rather than reduced by three, so any leftover fraction of a
        // frame is dropped and the interval is slightly over three seconds.
        if (ConUserCheckTimer > 3f)
        {
            ConUserCheckTimer = 0f;
            NetSockets.instance.SendRaidUserCount(UserCountText);
        }
    }




    public override void BringIn()
    {
        base.BringIn();

        UIManager.instance.hide_TopUI(false);
        UIManager.instance.SetTopUserKind(TopUIType.Cash_Water);
        UIManager.instance.hide_BotBtn(true);

        Title_TextMesh.text = RaidManager.instance.stgData.stageName;
        Info_TextLabel.text = RaidManager.instance.stgData.stageInfo;

        NetSockets.instance.SendRaidUserCount(UserCountText);
        for (int i = 0; i < LevelCut_Text.Length; i++)
        {
            // Each label is matched by index with RaidJoinLevelCut, so LevelCut_Text may not be
            // longer than that array.
            LevelCut_Text[i].text = string.Format(TextData.RaidText[10], DefineClass.RaidJoinLevelCut[i]);
        }
        // Reapplies the level kept in RaidManager, so the previous choice is shown again when the
        // screen reopens.
        SetSelect(RaidManager.instance.level);
    }
    /// <summary>
    /// 빠른참가
    /// </summary>
    void TouchFastJoin()
    {
        netkind = NETKIND.RAID_ROOMJOIN;
        CheckStageStart();
    }
    /// <summary>
    /// 방만들기
    /// </summary>
    void TouchRoomCreate()
    {
        netkind = NETKIND.RAID_SCERET_ROOMCREATE;
        CheckStageStart();
    }

    void TouchLevelEasy()
    {
        SetSelect(LEVEL.EASY);
    }
    void TouchLevelNormal()
    {
        SetSelect(LEVEL.NORMAL);
    }
    void TOuchLevelHard()
    {
        SetSelect(LEVEL.HARD);
    }

    void SetSelect(LEVEL _level)
    {
        RaidManager.instance.level = _level;
        // Markers are indexed by the enum's int value, so only the marker at that index stays
        // active, and a value matching no index hides them all.
        for (int i = 0; i < SelectObject.Length; i++)
        {
            SelectObject[i].SetActive(i == (int)_level);
        }
        int _value = RaidManager.instance.GetPointCount();
        string IconName;
        // Ticket icon when the cost is in BOSS_TK, otherwise the generic currency icon; every cost
        // label and icon gets the same value.
        if (RaidManager.instance.GetMoneyType() == MoneyType.BOSS_TK)
        {
            IconName = "CommonIcon_Tickets";
        }
        else
        {
            IconName = "CommonIcon_40";
        }
        for (int i = 0; i < Point_Text.Length; i++)
        {
            Point_Text[i].text = Convert.ToString(_value);
        }

        for (int i = 0; i < Point_Sprite.Length; i++)
        {
            Point_Sprite[i].SetSprite(IconName);
        }
    }

    void TouchOutBtn()
    {
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        // If BringIn_Check is true, the previous UI is restored; only otherwise is RaidEnterUI
        // opened.
        if (UIManager.instance.BringIn_Check()) {
            UIManager.instance.BringIn_UI(false);
            return;
        }
        UIManager.instance.addUIMenu(UI_InfoType.RaidEnterUI, SoundIndex.menu_button_1);
    }


    void CheckStageStart()
    {
        LEVEL level = RaidManager.instance.level;
        // With no level chosen, an alert is shown and nothing is sent.
        if (level == LEVEL.NONE)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.RaidText[4]);
            return;
        }

        // This check and the point check below return without any popup from this method.
        if (!RaidManager.instance.Check_RaidJoinLevel())
            return;

        int _value = RaidManager.instance.GetPointCount();

        MoneyType monetype = RaidManager.instance.GetMoneyType();

        if (!UserMain.instance.checkPlayerPoint(monetype, _value))
            return;

        int stageIndex = RaidManager.instance.stgData.idx;
        int rLevel = (int)RaidManager.instance.level;
        // Sends stage index, level and money type as ints; stageStartRecive is called with the
        // reply.
        NetManager.instance.SendChkDgnItTp(stageIndex, rLevel, (int)monetype, stageStartRecive);
    }

    void stageStartRecive(Dictionary<string, object> _data)
    {
        // The level is read again from RaidManager at reply time and the reply data is ignored;
        // the join uses the NETKIND from the button pressed last.
        LEVEL level = RaidManager.instance.level;
        NetSockets.instance.RaidRoomJoin(netkind, level);
    }
}
