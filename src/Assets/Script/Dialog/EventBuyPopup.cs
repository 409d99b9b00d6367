/*
 * Shows an event shop offer taken from the table entry at UserMain.EventShopIndex, with a product
 * image downloaded at runtime. A RankEvt entry with CashCode 0 is free and shows only OK, which
 * sends the buy request with empty receipt strings; other entries show Buy and No. A paid buy goes
 * through InAppManager first and then forwards the store message and signature to the server. A
 * successful result clears EventShopIndex, releases all popups and may update currencies.
 * Check_NstoreItem marks the pending market-5 item, which gets a fallback image and closes without
 * confirmation.
 */
using UnityEngine;
using System.Collections.Generic;

//이벤트 팝업에서 인앱서비스

public class EventBuyPopup : PopupControl
{
    public tk2dUIItem OkButton;
    public tk2dUIItem NoButton;
    public tk2dUIItem Buy_Button;
    public tk2dSpriteFromTexture productImg;

    ShopData m_pShopData;
    WWW www;

    private void Start()
    {
        OkButton.OnClick += TouchFreeOkButton;
        NoButton.OnClick += TouchCloseButton;
        Buy_Button.OnClick += TouchBuyButton;

        m_pShopData = TableDataManager.instance.GetEventShopData(UserMain.instance.EventShopIndex);

        //// 빅픽처용 임시경로
        if (Check_NstoreItem() && string.IsNullOrEmpty(m_pShopData.productTextureURL))
        {
            m_pShopData.productTextureURL = "http://img.game-cdn.example/evshop/event_shop_img.png";
        }

        // Without data or an image address, the offer is dropped; closePopUp also clears
        // EventShopIndex so it no longer points at this entry.
        if (m_pShopData == null || string.IsNullOrEmpty(m_pShopData.productTextureURL))
        {
            closePopUp();
            return;
        }

        // Example: RankEvt with CashCode 0 hides Buy and No and shows OK; every other entry shows
        // Buy and No and hides OK.
        bool casPayItem = true;

        if (m_pShopData.productType == ShopData.ProductType.RankEvt && m_pShopData.CashCode == 0)
            casPayItem = false;

        Buy_Button.gameObject.SetActive(casPayItem);
        OkButton.gameObject.SetActive(!casPayItem);
        NoButton.gameObject.SetActive(casPayItem);

        www = new WWW(m_pShopData.productTextureURL);//url에서 배너 이미지 런타임 다운로드 처리
    }

    void closeWWW()
    {
        www.Dispose();
        www = null;
    }

    private void Update()
    {

        if (www != null)
        {
            if (www.isDone && www.error == null)
            {
                productImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), www.texture, tk2dBaseSprite.Anchor.MiddleCenter, transform);
                closeWWW();
            }
            else if (www.error != null)
            {
                PopUpManager.instance.addAlertPopDialog(www.error);//에러 처리
                closeWWW();
            }
        }
    }

    /// <summary>
    /// Clearing the index makes checks such as the EventShopIndex &gt; 0 test in DateConControl
    /// stop queuing this popup.
    /// </summary>
    void closePopUp()
    {
        UserMain.instance.EventShopIndex = 0;
        TouchOkButton();
    }

    /// <summary>
    /// Uses the same free-item test as Start, so it is a no-op for paid items; the reply is not
    /// inspected and always closes the popup.
    /// </summary>
    void TouchFreeOkButton()
    {
        if (m_pShopData.productType == ShopData.ProductType.RankEvt && m_pShopData.CashCode == 0)
            NetManager.instance.SendBuyItem(m_pShopData.Index, string.Empty, string.Empty, WebResultFreeBuyItem);
    }

    void WebResultFreeBuyItem(Dictionary<string, object> _data)
    {
        closePopUp();
    }

    /// <summary>
    /// The pending market item closes directly; any other item asks for confirmation and closes
    /// only on Yes.
    /// </summary>
    void TouchCloseButton()
    {
        if (Check_NstoreItem())
        {
            closePopUp();
            return;
        }

        PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise, string.Empty, TextData.ShopText[32], closePopResultDel));//다음기회에 선택시 팝업 종료
    }

    void closePopResultDel(PopResult res, object o)
    {
        if (res == PopResult.Yes)
        {
            closePopUp();
        }
    }

    void TouchBuyButton()
    {
        // CashCode is one-based here: for example, CashCode 3 asks InAppManager for product 2.
        InAppManager.instance.CallInAppPayment(m_pShopData.CashCode - 1, CashBuyItemResult);//아이템구매
    }

    //아이템 구매후 결과처리.
    void CashBuyItemResult(InAppResult _result, string _msg, string _signature)
    {
        // Only a successful store result reaches the server. A failure shows the store message
        // when there is one and leaves the popup open.
        if (_result == InAppResult.SUCCESS)
        {
            NetManager.instance.SendBuyItem(m_pShopData.Index, _msg, _signature, WebResultBuyItem);//서버에 구매 응답처리
        }
        else
        {
            if (!string.IsNullOrEmpty(_msg))
            {
                PopUpManager.instance.addAlertPopDialog(_msg);
            }
        }
    }

    //웹결과 처리
    void WebResultBuyItem(Dictionary<string, object> _data)
    {
        int resultCode = 0;
        JsonDecode.Decode(ref resultCode, "ResultCode", _data);
        // ResultCode 0 means success. Any other code shows a network alert with the request and
        // the code, and keeps EventShopIndex.
        if (resultCode == 0)
        {
            UserMain.instance.EventShopIndex = 0;
            PopUpManager.instance.openFx = SoundIndex.menu_buy;
            PopUpManager.instance.releaseAllPopUp();
            string sMessage = TextData.ShopText[16];
            PopUpManager.instance.addAlertPopDialog(sMessage);

            // Only TodaySale replies have their currency totals pushed into UserMain.
            if (m_pShopData.productType == ShopData.ProductType.TodaySale)
            {
                int goBell = JsonDecode.toInt("GoBell", _data);
                int swBell = JsonDecode.toInt("SwBell", _data);
                long gold = JsonDecode.toLong("Gold", _data);
                int actPw = JsonDecode.toInt("ActPw", _data);
                int monTk = JsonDecode.toInt("MonTk", _data);
                int artTk = JsonDecode.toInt("ArtTk", _data);

                //서버에서 돈 재취합. 구조체에 보너스 적용 포인트 넣기.
                UserMain.instance.updateSeverPoint(MoneyType.Cash, goBell);
                UserMain.instance.updateSeverPoint(MoneyType.Stamina, swBell);
                UserMain.instance.updateSeverPoint(MoneyType.Game, gold);
                UserMain.instance.updateSeverPoint(MoneyType.ActPw, actPw);
                UserMain.instance.updateSeverPoint(MoneyType.Unit_Ticket, monTk);
                UserMain.instance.updateSeverPoint(MoneyType.Cube_Ticket, artTk);
            }

            // Clearing NstoreBuyItemIndex makes Check_NstoreItem false from then on, and the menu
            // is refreshed to match.
            if (Check_NstoreItem())
            {
                UserMain.instance.NstoreBuyItemIndex = 0;
                UIManager.instance.refreshMenuControl();
            }
        }
        else
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.BuyItem, resultCode));
        }
    }

    /// <summary>
    /// True only on market ID 5, with shop data whose Index equals UserMain.NstoreBuyItemIndex.
    /// </summary>
    bool Check_NstoreItem()
    {
        if(URLData.getMarketID()==5 && m_pShopData!=null && m_pShopData.Index == UserMain.instance.NstoreBuyItemIndex)
        {
            return true;
        }
        return false;
    }
}
