/*
 * Fills one ranking-list row from a MonFPRankData record and opens that user's info screen when
 * the row's info button is tapped. setRankData keeps the record in m_data, creates the party unit
 * icon on its first call, and chooses between a sprite badge and a text number for the rank.
 * TouchUserInfo reads m_data, so it relies on setRankData having run first. It stores a FriendData
 * as the selected friend and requests that user's party data, and the reply callback hands the
 * data to FriendManager and switches to the friend info menu.
 */
using UnityEngine;

public class RankingListItem : MonoBehaviour
{
    public tk2dSlicedSprite background;

    //content
    public tk2dUIItem btn_info;
    public TextMesh userTotalBattleTitle;
    public TextMesh userTotalBattleTxt;
    public TextMesh userScoreText;
    public TextMesh userWinLoseText;
    public TextMesh userLv;
    public TextMesh userName;
    PartyUnitIconObj unitIcon;
    public tk2dTextMesh listNumTxt;
    public tk2dSprite listNumSprite;

    bool isMyData;
    MonFPRankData m_data;

    //myRankItem
    public GameObject myRankObj;
    /// <summary>
    /// Background tint applied only to the row whose record is flagged as the player's own.
    /// </summary>
    Color myBackGroundColor = new Color(0.882f, 1f, 0.054f);

    void Start()
    {
        btn_info.OnClick += TouchUserInfo;

        userTotalBattleTitle.text = TextData.FriendText[44];
    }

    void Update()
    {

    }

    public void setRankData(MonFPRankData _data, bool bShowMyrank=true)
    {
        //update info
        if (_data == null)
        {
            // A null record leaves the row unchanged, including any earlier m_data.
            return;
        }

        m_data = _data;

        // The icon is created once and reused, so filling the same row with another record does
        // not add a second icon.
        if (unitIcon == null)
        {
            GameObject obj = Instantiate(Resources.Load("K_UI/ListItem/PartyUnitIconObj")) as GameObject;
            obj.transform.parent = transform;
            obj.transform.localPosition = new Vector3(-130f, 0f, -0.1f);
            unitIcon = obj.GetComponent<PartyUnitIconObj>();
        }

        // Ranks 1 to 3 get a badge sprite. For example, rank 2 gives "CommonIcon_32". Zero,
        // negative and larger ranks are shown as text.
        if (m_data.MonFPRk > 0 && m_data.MonFPRk < 4)
        {
            listNumTxt.gameObject.SetActive(false);
            listNumSprite.SetSprite("CommonIcon_" + (30 + m_data.MonFPRk));

        }
        else
        {
            listNumSprite.gameObject.SetActive(false);
            listNumTxt.text = m_data.MonFPRk.ToString();
        }

        if (m_data.isMyRank == true)
        {
            background.color = myBackGroundColor;
            // The player's own row hides the info button, so it cannot be tapped.
            btn_info.gameObject.SetActive(false);

			if (bShowMyrank)
				myRankObj.SetActive(true);

            // Long rank numbers are shrunk to fit: 12345 is scaled to 0.9 and 123456 to 0.75.
            if (m_data.MonFPRk <= 0)
            {
                listNumTxt.text = "-";
            }
            else if (m_data.MonFPRk > 99999)
            {
                listNumTxt.transform.localScale = Vector3.one * 0.75f;
            }
            else if (m_data.MonFPRk > 9999)
            {
                listNumTxt.transform.localScale = Vector3.one * 0.9f;
            }

        }

        userTotalBattleTxt.text = m_data.MonFP.ToString();
        userLv.text = string.Format(TextData.GlovalText[11], m_data.UserLv);
        userName.text = m_data.NkNm;
        if (!string.IsNullOrEmpty( m_data.GudNm))
        {
            // The guild name is appended in parentheses, wrapped in rich-text size and colour
            // tags.
            userName.text += string.Format("<size=22><color=#6a3906>({0})</color></size>",m_data.GudNm);
        }

        unitIcon.set_PartyUnit(m_data.unitData);
        unitIcon.set_TouchEnable(false);

        // Battle mode redoes the rank display from UserRk instead of MonFPRk and reactivates
        // whichever object it uses, since the earlier branch may have hidden it. Any UserRk below
        // 4 gets a sprite.
        if (m_data.bBattleInfo)
        {
            userScoreText.gameObject.SetActive(true);
            userWinLoseText.gameObject.SetActive(true);

            userTotalBattleTitle.gameObject.SetActive(false);
            userTotalBattleTxt.gameObject.SetActive(false);

            userScoreText.text = m_data.Rn.ToString();
            userWinLoseText.text = string.Format(TextData.BattleText[25], m_data.Wins, m_data.Loses);

            if (m_data.UserRk < 4)
            {
                listNumTxt.gameObject.SetActive(false);
                listNumSprite.gameObject.SetActive(true);
                listNumSprite.SetSprite("CommonIcon_" + (30 + m_data.UserRk));

            }
            else
            {
                listNumSprite.gameObject.SetActive(false);
                listNumTxt.gameObject.SetActive(true);
                listNumTxt.text = m_data.UserRk.ToString();
            }


        }
        else
        {
            userScoreText.gameObject.SetActive(false);
            userWinLoseText.gameObject.SetActive(false);

            userTotalBattleTitle.gameObject.SetActive(true);
            userTotalBattleTxt.gameObject.SetActive(true);

        }
    }

    void TouchUserInfo()
    {
        FriendData tempData = new FriendData();
        tempData.friendUserID = m_data.UserID;
        tempData.nickName = m_data.NkNm;
        tempData.thumnail = string.Empty;
        tempData.friendLv = m_data.UserLv;
        FriendManager.instance.m_pSelectFriend = tempData;

        // The reply is handled asynchronously by reciveFreindPartyInfoDel.
        NetManager.instance.SendGetMonParies(tempData.friendUserID, reciveFreindPartyInfoDel);
    }

    void reciveFreindPartyInfoDel(System.Collections.Generic.Dictionary<string, object> _data)
    {
        FriendManager.instance.setSelectFriendPartyInfo(_data);

        // The current UI is dismissed before the friend info menu is added.
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.FriendInfoUI, SoundIndex.menu_button_1);

    }
}
