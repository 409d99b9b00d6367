/*
 * Shows the player's mailbox as a scrolling list of received posts and handles claiming all of
 * them at once. BringIn builds the list on its first call. PostListCreate destroys the old rows
 * and creates one PostSubItem per entry in UserMain.instance.PostList. Claiming all goes from
 * EventAllRecive to the server, then to ReceiveNetPostAllReceive, which grants the items and asks
 * for a fresh list. ReceivePostList stores that list and rebuilds the rows. ListReSort closes the
 * gap after a single row is removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PostMain : UIBase
{
    public GameObject PostItem_Prefab;
    public Transform ListParent;
    public tk2dUIScrollableArea ScrollArea;

    public tk2dUIItem AllReciveButton;
    public GameObject PostListNo;

    public tk2dUIItem ExitButton;

    /// <summary>
    /// Rows created by the last PostListCreate, kept so the next rebuild can destroy them first.
    /// </summary>
    public List<GameObject> ListObject = new List<GameObject>();
    /// <summary>
    /// Assigned only on the first BringIn, so it stays null until the mailbox has been opened once.
    /// </summary>
    public static PostMain instance;

    public TextLabel infoText;

    /// <summary>
    /// Vertical spacing between rows, used both for row positions and for the scroll content
    /// length.
    /// </summary>
    private float listItemHei = 150.0f;

    void Start()
    {
        infoText.text = TextData.PostText[8];
    }

    void Update()
    {

    }
    //>>> K_UI
    public override void BringIn()
    {
        base.BringIn();

        // Handlers are subscribed only on the first call, so reopening the mailbox does not attach
        // EventAllRecive or EventExitPost a second time.
        if (m_bInit == false)
        {
            instance = this;
            AllReciveButton.OnClick += EventAllRecive;
            ExitButton.OnClick += EventExitPost;

            PostListCreate();
        }
        else
        {
            UIManager.instance.BringIn_PreUI();
        }

        // Hides the bottom buttons while the mailbox is open; backPopUp shows them again.
        UIManager.instance.hide_BotBtn(true, true);
        m_bInit = true;
    }

    public override void backPopUp()
    {
        base.backPopUp();
        UIManager.instance.hide_BotBtn(false, false);
    }

    void PostListCreate()
    {
        for (int i = 0; i < ListObject.Count; ++i)
        {
            if (ListObject[i] != null)
            {
                GameObject.Destroy(ListObject[i]);
            }
        }

        ListObject.Clear();

        // 우체통에 있는 아이템 리스트를 시간순으로 정렬 및 출력
        UserMain.instance.PostList.Sort((PostData a, PostData b) =>
        {
            // Orders posts by TimeLeft from largest to smallest, e.g. 10, 30, 20 becomes 30, 20,
            // 10.
            return b.TimeLeft.CompareTo(a.TimeLeft);
        });

        int listCnt = 0;

        for (int i = 0; i < UserMain.instance.PostList.Count; i++)
        {
            PostData iData = UserMain.instance.PostList[i];
            
            GameObject obj = Instantiate(PostItem_Prefab) as GameObject;

            ListObject.Add(obj);

            Transform objTr = obj.transform;
            objTr.parent = ListParent;
            objTr.localScale = Vector3.one;
            // Rows stack downward from y = -70 at a fixed x of 315; see GetListYpos.
            objTr.localPosition = new Vector3(315, GetListYpos(i), 0.0f);
            
            PostSubItem s = obj.GetComponent<PostSubItem>();
            s.Init(iData);
            
            ++listCnt;
        }

        // Makes the scroll range match the rows, e.g. 4 rows give 600.
        ScrollArea.ContentLength = listItemHei * listCnt;
        PostListNo.SetActive((ListObject.Count == 0) ? true : false);
    }

    private float GetListYpos(int _index)
    {
        // Index 0 gives -70, index 1 gives -220, index 2 gives -370.
        return -70.0f - (_index * listItemHei);
    }

    // 우체통 하나 없어지고 난 후에 정렬
    public void ListReSort()
    {
        // Rows are repositioned in child order, so each remaining row moves up to the slot of its
        // new index.
        PostSubItem[] poList = ListParent.GetComponentsInChildren<PostSubItem>();

        for (int i = 0; i < poList.Length; i++)
        {
            Vector3 v3 = poList[i].transform.localPosition;

            if (v3.y != GetListYpos(i))
                poList[i].transform.localPosition = new Vector3(v3.x, GetListYpos(i), v3.z);
        }

        ScrollArea.ContentLength = listItemHei * poList.Length;
        PostListNo.SetActive((UserMain.instance.PostList.Count == 0) ? true : false);
    }

    // 모두 받기 버튼 클릭 이벤트
    public void EventAllRecive()
    {
        bool allReceive = false;

        // The server call is made only if at least one post passes AllReceivePostMsgCheck;
        // otherwise the alert at PostText[6] is shown instead.
        foreach (PostData iData in UserMain.instance.PostList)
        {
            if (iData.AllReceivePostMsgCheck())
            {
                allReceive = true;
                break;
            }
        }

        if (!allReceive)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.PostText[6]);
            return;
        }

        NetManager.instance.SendPostAllReceive(ReceiveNetPostAllReceive);
    }

    // 보내기 포스트 모두 받기 이벤트
    public void ReceiveNetPostAllReceive(Dictionary<string, object> _data)
    {
        if (UserMain.instance.PostList.Count <= 0)
            return;

        if (JsonDecode.toInt("ResultCode", _data) != 0)
            return;

        // 포인트 카운트 배열
        int[] countLog = new int[(int)MoneyType.MAX];
        bool levelup = false;
        
        //조건문을 길에 적지않고 서버로부터 온 값으로 받으면 잘못된 BEF값을 읽는 등의 오류방지
        foreach (PostData iData in UserMain.instance.PostList)
        {
            // Grants items locally using the same AllReceivePostMsgCheck filter as the request,
            // summing amounts per type; two posts of 100 and 50 of the same type give one entry of
            // 150.
            if (iData.AllReceivePostMsgCheck())
            {
                countLog[(int)iData.Itemtype] += iData.ItemCnt;
                iData.GetItem();
            }
        }
        
        string log = string.Empty;

        // 획득한 아이템 알림
        for (int i = 0; i < countLog.Length; i++)
        {
            if (countLog[i] > 0)
            {
                if (log != string.Empty)
                    log += ", ";

                // Receiving any Exp marks a possible level-up, which later appends PostText[7] to
                // the message.
                if (i == (int)MoneyType.Exp)
                    levelup = true;

                log += string.Format(TextData.PostText[4], TextData.UserPointText[i], countLog[i]);
            }
        }

        // BattlePass 비활성화 상태이면 레벨 이전 상태만 노출2020.03.18 
        if (UserMain.instance.playerLv < 15)
        {
            levelup = false;
        }


        PopUpManager.instance.openFx = SoundIndex.menu_buy;
        string str = string.Format(TextData.PostText[5], log);

        if (levelup == true)
            str += TextData.PostText[7];

        PopUpManager.instance.addAlertPopDialog(str);
        // Refetches the post list from the server so the rows are rebuilt to match after the
        // claim.
        NetManager.instance.SendGetPostList(ReceivePostList);
    }

    private void ReceivePostList(Dictionary<string, object> _data)
    {
        int result = JsonDecode.toInt("ResultCode", _data);

        if (result == 0)
        {
            // Replaces the stored posts with the server's PostLst before the rows are rebuilt from
            // them.
            UserMain.instance.SetPostData(_data["PostLst"] as List<object>);
            PostListCreate();
        }
    }

    void EventExitPost()
    {
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
        UIManager.instance.BringIn_UI(false);
    }
    //<<< K_UI
}
