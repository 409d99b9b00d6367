/*
 * Shows a ranking popup that switches between a localized info text and a reward list, each built
 * only the first time it is needed. BringIn loads the info text and sizes its scroll area, Start
 * hooks up the three buttons, and set_UI swaps the two panels. The first time the reward view
 * opens, make_RankGiftList turns the reward rows into grouped list items. The two bool flags keep
 * either view from being built again when the popup is shown later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//아레나 정보/보상 팝업
public class RankInfoPopUp : UIBase
{
    private enum UIType
    {
        Info,
        GetItem,
    }

    public GameObject infoObj;
    public GameObject giftObj;
    public tk2dUIItem backBtn, outBtn, giftInfoBtn;

    public tk2dUIScrollableArea infoScrollArea;
    public tk2dUIScrollableArea giftScrollArea;
    
    public Transform giftTr;
    public TextLabel rankInfoText;
    public TextMesh rankPrizeBtnText;

    private UIType type;

    private bool bInitLoad;
    private bool bGiftLoad;

    public override void BringIn()
    {
        base.BringIn();

        UIManager.instance.set_BackImg(this);

        if (!bInitLoad)
        {
            type = UIType.Info;
            rankInfoText.text = ResourceManager.instance.LoadLocalText("UserBattleInfo_" + GameData.LocaleCode);
            // The scroll length is set to the text's height so the whole text can be scrolled.
            this.infoScrollArea.ContentLength = this.rankInfoText.GetHeightSize();

            bInitLoad = true;
        }
        
    }

    private void Start()
    {
        outBtn.OnClick += outBtnUI;//팝업 종료
        backBtn.OnClick += backBtnUI;
        giftInfoBtn.OnClick += giftInfoBtnUI;
        rankPrizeBtnText.text = TextData.BattleText[30];
    }
    //팝업 종료
    private void outBtnUI()
    { UIManager.instance.release_UI(SoundIndex.menu_button_1); }
    private void backBtnUI()
    {
        set_UI(UIType.Info);
    }
    private void giftInfoBtnUI()
    {
        set_UI(UIType.GetItem);
    }

    void set_UI(UIType _type)
    {
        type = _type;
        switch (type)
        {
            case UIType.Info:
                infoObj.SetActive(true);
                giftObj.SetActive(false);
                break;
            case UIType.GetItem:
                infoObj.SetActive(false);
                giftObj.SetActive(true);
                // Without this flag, every later switch to the reward view would add a second copy
                // of the list items under giftTr.
                if (!bGiftLoad)
                {
                    make_RankGiftList();
                    bGiftLoad = true;
                }
                break;
        }
    }

    //랭킹 보상 리스트 메서드 (랭킹 보상 정보 정적데이터(TB_UserBattleGift)에서 읽어와서 스크롤 영역에 뿌려줌)
    void make_RankGiftList()
    {
        List<object> rankGiftInfos = TextData.parsingJsonToList(ResourceManager.instance.LoadText("UserBattleGift"), "UserBattleGift"); //데이터 파싱
        float item_margin = 10;
        float titem_margin = 10;
        float item_height = 110;

        // With these values, each new group header moves the layout down by 130 and each reward
        // row by 55.
        float titem_height = item_height + titem_margin + item_margin;
        float height = 55;
        // tdepth starts at -10 and moves downward. For example, one group with two rows gives -10
        // - 130 - 55 - 55 = -250.
        float tdepth = -10;

        int preRankText = -1;
        if (rankGiftInfos != null)
        {
            giftScrollArea.ContentLength = 0;

            RankGiftParentItem pGift = null;
			
            for (int i=0;i<rankGiftInfos.Count;i++)
            {
                Dictionary<string, object> rankGiftInfo = (Dictionary<string, object>)rankGiftInfos[i];

                int RankText = Convert.ToInt32(JsonDecode.toString("RankText", rankGiftInfo));
                string Rank = JsonDecode.toString("Rank", rankGiftInfo);

                string bc = JsonDecode.toString("BlackCoin", rankGiftInfo);
                string gb = JsonDecode.toString("GoldBell", rankGiftInfo);

                // A new parent is made whenever RankText differs from the row before, so only
                // neighbouring rows with the same RankText share one group.
                if (preRankText != RankText)
                {
                    GameObject newObj = GameObject.Instantiate(Resources.Load("K_UI/ListItem/RankGiftParentItem")) as GameObject;
                    pGift = newObj.GetComponent<RankGiftParentItem>();

                    newObj.transform.parent = giftTr;
                    newObj.transform.localPosition = new Vector3(2, tdepth, 0.0f);
                    pGift.set_RankData(RankText);

                    preRankText = RankText;

                    tdepth -= titem_height;
                }

                pGift.add_RankText(Rank, bc, gb);

                tdepth -= height;
            }

            // Hides the line on the last group only.
            pGift.set_ActiveLine(false);

            // The depth is negative, so it is flipped to give a positive content length, such as
            // 250 in the example above.
            this.giftScrollArea.ContentLength = -tdepth;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
