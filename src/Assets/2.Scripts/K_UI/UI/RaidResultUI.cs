/*
 * Raid result screen. It shows win or loss art from RaidManager.result and a damage ranking of the
 * room's users. Set_UserList creates one row per RoomUser slot on first use, fills rows in
 * descending ResultDmg order, hides leftover rows and gives each row the top damage. The out
 * button leaves the room, releases the battle, returns to the menu state and opens the raid room
 * maker.
 */
using UnityEngine;
using System.Collections.Generic;

// 결과 출력 UI
public class RaidResultUI : UIBase
{
    public tk2dSprite ResultSprite;
    public GameObject UserPrefab;
    public Transform UserParent;
    public tk2dUIItem OutBtn;

    private List<RaidUserResultUI> ListData = new List<RaidUserResultUI>();

    void Start()
    {
        OutBtn.OnClick += TouchOutBtn;
    }

    void Update()
    {

    }

    public override void BringIn()
    {
        base.BringIn();
        ResultSprite.SetSprite((RaidManager.instance.result == RaidResult.WIN) ? "BossRaid_Text_08" : "BossRaid_Text_07");
        Set_UserList();
    }

    public void Set_UserList()
    {
        if (ListData.Count == 0)
        {
            for (int i = 0; i < RaidManager.instance.RoomUser.Length; i++)
            {
                GameObject obj = Instantiate(UserPrefab) as GameObject;
                Transform objtr = obj.transform;
                objtr.parent = UserParent;
                // Rows are 130 apart, starting at y 240.
                objtr.localPosition = new Vector3(0, 240 - (i * 130), 0);
                objtr.localScale = Vector3.one;
                ListData.Add(obj.GetComponent<RaidUserResultUI>());
            }
        }

        // Stays 0 when no user is present. With damages 300, 900 and 600, rows read 900, 600, 300,
        // and each row gets Max 900.
        int Max = 0;

        var UserDataList = new List<RaidUserData>();

        for (int i = 0; i < ListData.Count; i++)
        {
            var user = RaidManager.instance.RoomUser[i];
            if (user != null)
            {
                UserDataList.Add(user);

                if (Max < user.ResultDmg)
                {
                    Max = user.ResultDmg;
                }
            }
        }

        // Comparing b to a sorts from highest to lowest. List.Sort is unstable, so equal damages
        // have no fixed order.
        UserDataList.Sort((RaidUserData _a, RaidUserData _b) => _b.ResultDmg.CompareTo(_a.ResultDmg));

        for (int i = 0; i < ListData.Count; i++)
        {
            RaidUserData data = null;
            if (i < UserDataList.Count)
            {
                data = UserDataList[i];
            }
            ListData[i].gameObject.SetActive(data != null);

            if (data != null)
            {
                ListData[i].SetData(data, Max);
            }
        }
    }

    // 나가기 버튼 클릭
    void TouchOutBtn()
    {
        NetSockets.instance.SendRoomOut();
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        Main.instance.set_State(MainState.Menu);
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        UIManager.instance.addUIMenu(UI_InfoType.RaidRoomMakerUI, SoundIndex.menu_button_1);
    }
}
