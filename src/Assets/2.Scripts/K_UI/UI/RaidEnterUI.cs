/*
 * Raid entry screen. On BringIn it sets up the top and bottom bars and, on the first call only,
 * builds a vertical list with one RaidBossUiItem row per raid dungeon id from the table. The out
 * button releases this UI and opens the lobby menu.
 */
using UnityEngine;

// 레이드 보스 입장 UI
public class RaidEnterUI : UIBase
{
    public GameObject ListItemPrefab;
    public Transform ListParent;
    public tk2dUIItem OutBtn;

    /// <summary>
    /// Keeps repeated BringIn calls from building the rows again.
    /// </summary>
    private bool CreatFlag = false;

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
        UIManager.instance.hide_TopUI(false);

        UIManager.instance.hide_BotBtn(true); // K_UI
        UIManager.instance.SetTopUserKind(TopUIType.Cash_Water);
        RaidListCreate();
    }

    void RaidListCreate()
    {
        if (CreatFlag)
        {
            return;
        }
        CreatFlag = true;

        var dataList = TableDataManager.instance.get_RaidDungeonList();

        for (int i = 0; i < dataList.Count; i++)
        {
            NewStageData data = TableDataManager.instance.get_StageData(dataList[i]);
            Create_RaidListItem(i, data);
        }
    }

    void Create_RaidListItem(int _index, NewStageData _stageData)
    {
        GameObject obj = Instantiate(ListItemPrefab) as GameObject;
        Transform objTr = obj.transform;
        objTr.parent = ListParent;
        // Rows step down by 265 from y 284: index 0 sits at 284, index 1 at 19 and index 2 at
        // -246.
        objTr.localPosition = new Vector3(0, 284 - (_index * 265), 0);
        RaidBossUiItem item = obj.GetComponent<RaidBossUiItem>();
        
        item.SetData(_stageData);

        // The top row has no row above it, so its divider line is hidden.
        if (_index == 0 && item.LineObject != null)
        {
            item.LineObject.gameObject.SetActive(false);
        }
    }


    void TouchOutBtn()
    {
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        UIManager.instance.addUIMenu(UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
    }
}
