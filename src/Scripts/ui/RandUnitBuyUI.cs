/*
 * Shows the random unit shop: a horizontally scrolled row of purchase cards and a gauge that fills
 * as UserMain.instance.dwMonCnt approaches 600. Once the count reaches 600, the gauge button asks
 * the server for a unit, resets the count and opens the card effect screen. The gauge animates in
 * Update while ChangeGage is set, which BringIn turns on.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandUnitBuyUI : UIBase {

    public tk2dSprite GageButtonIcon;
    public Transform GageIcon;
    public tk2dClippedSprite GageClipped;

    public TipTextScorll InfoText;
    
    public RandUnitCardUI[] BuyCard;
    public tk2dUIScrollableArea ScrollArea;

    public int SelectIndex = -1;

    public GameObject BottomMenuPrefab;
    public Transform BottomUiParent;

    ScrollCenterUI ScrollCenterMove = new ScrollCenterUI();

    /// <summary>
    /// The gauge fill ratio shown on screen is dwMonCnt / 600, so a count of 300 gives 0.5.
    /// </summary>
    float GageValue = 10f;
    bool ChangeGage = false;

    public tk2dSprite DwMonCntBuyBtn;
    
    void Start () {

        DwMonCntBuyBtn.gameObject.GetComponent<tk2dUIItem>().OnClick += TouchDwMonCntBuyBtn;

        GageValue = (float)UserMain.instance.dwMonCnt/600;
		SetGageValue(GageValue);
        
		InfoText.SetText(TextData.ShopText[24]);

        BottomMenuCreate();
    }

	void Update () {
        ScrollCenterMove.ListCenterUnitCheck();

		if (ChangeGage)
        {
			// The gauge rises toward the target at 0.3 per second, so going from empty to full
			// takes about 3.3 seconds. It drops to a lower target at once.
			float target = (float)UserMain.instance.dwMonCnt/600;

			if (GageValue != target)
			{
				if (GageValue > target)
				{
					GageValue = target;
				}
				else
				{
					GageValue += Time.deltaTime * 0.3f;
					
					if (GageValue > target)
					{
						GageValue = target;
					}
				}

				SetGageValue(GageValue);
			}

			if (GageValue == target)
            {
                ChangeGage = false;
            }
        }
	}

    public override void BringIn() {
        base.BringIn();

        MissionManager.instance.bookClearCount();
        MissionManager.instance.CheckMissionSuccess();
        UIManager.instance.SetTopUserKind(TopUIType.Cash_Gold_Blk_Silver);

        ChangeGage = true;
        UIManager.instance.hide_BotBtn(true);
        Init();

        // The scroll starts centred on card 0 when the tip flag is set and on card 1 otherwise.
        // The flag is then cleared so it applies once.
        if (GameData.bTipOpenSilver)
        {
            ScrollCenterMove.SetIndex(0);
        }
        else
        {
            ScrollCenterMove.SetIndex(1);
        }
        GameData.bTipOpenSilver = false;
    }

    public override void Dismiss() {
        base.Dismiss();
    }

    public override void backPopUp() {
        AssetManager.instance.ReleaseEffectMap();
        UIManager.instance.SetTopUserKind(TopUIType.Default);
        UIManager.instance.hide_BotBtn(false);

        base.backPopUp();

        // Falls back to creating the lobby menu when BringIn_Check reports false.
        if (!UIManager.instance.BringIn_Check())
        {
            UIManager.instance.newUIMenu(UI_Type.LobbyUI, UI_InfoType.Lobby_Menu, SoundIndex.menu_button_1);
        }
        else
        {
            UIManager.instance.BringIn_UI();
        }
    }

    void Init()
    {
        for (int i = 0; i < BuyCard.Length; i++)
        {
            BuyCard[i].SetCard(i);
            // Cards sit 300 apart starting at x = 300, and the content length adds 750 beyond
            // them, so three cards give 1650.
            BuyCard[i].transform.localPosition = new Vector3(300f + (i * 300f), 0f, 0f);
        }
        ScrollArea.ContentLength = 300f * BuyCard.Length + 750f;
        ScrollCenterMove.Set(ScrollArea, BuyCard.Length, 300f, UpdateSelect);
    }

    void UpdateSelect(int _index)
    {
        // SelectIndex is -1 before the first selection, so there is no previous card to deselect.
        if (SelectIndex >= 0)
        {
            BuyCard[SelectIndex].SelectCard(false);
        }
        BuyCard[_index].SelectCard(true);
        SelectIndex = _index;
    }

    void BottomMenuCreate()
    {
        GameObject tempObj = Instantiate(BottomMenuPrefab) as GameObject;
        tempObj.GetComponent<ShopUibottom>().SetMenuIndex(0);
        Transform tempTr = tempObj.transform;
        tempTr.parent = BottomUiParent;
        tempTr.localScale = Vector3.one;
        tempTr.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// The value sets the visible width of the clipped bar and moves the icon from x = -215 at 0 to
    /// 225 at 1; at 0.5 the icon sits at 5. The button sprite turns on once the gauge is full.
    /// </summary>
    void SetGageValue(float _value)
    {
        GageClipped.ClipRect = new Rect(0f,0f,_value, 1f);        
        GageIcon.localPosition = new Vector3(-215f + (440f * _value), 0f, -0.1f);

		DwMonCntBuyBtn.SetSprite((_value >= 1f) ? "Shop_04_on" : "Shop_04_off");
    }

    void TouchDwMonCntBuyBtn()
    {
		// The request is sent only after the count has reached 600.
		if (UserMain.instance.dwMonCnt < 600) return;

		NetManager.instance.SendDrawGaugeMon(ReceiveDrawGaugeMon);
    }

    void ReceiveDrawGaugeMon(Dictionary<string, System.Object> _data)
    {
        int result = JsonDecode.toInt("ResultCode", _data);

        // A nonzero ResultCode shows a network alert and leaves the count and the unit list
        // unchanged.
        if (result != 0)
        {
            PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.DrawGaugeMon, result));
            return;
        }

        // On success, the gauge count restarts at zero before the received unit is added.
        UserMain.instance.dwMonCnt = 0;

        UnitData unitData = new UnitData((Dictionary<string, System.Object>)_data["GetItem"]);
        GameData.selectUnitData = unitData;
        UserMain.instance.AddUnit(unitData);

        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.SHOP_CARD_EFFECT, SoundIndex.NONE);
    }
}
