/*
 * Shows a friend on the world map with name, level, a thumbnail or unit icon, and a mode-star row.
 * A tap opens a popup asking to view that friend's party. Confirming requests the party from the
 * server, and when it arrives the current UI is replaced with the friend info screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorlMapFriendUnitListItem : MonoBehaviour {
    public tk2dUIItem listBtn;
    public TextMesh m_userName;
    public TextMesh m_userLv;
    public tk2dSpriteFromTexture userThumnail;
	public UnitIconObj unitIcon;
    public GameObject[] modeStar;
    private FriendData m_pFriend;
    WWW www;
	bool m_bTouch;
	Vector3 touchPos;
	Vector3 moveDiffVector;

	void Start () {
        listBtn.OnDown += TouchSelectDownBtn;
        listBtn.OnRelease += TouchSelectReleaseBtn;
	}
	
    void Update()
    {
        // The thumbnail download is polled each frame. On error or completion the request is
        // disposed and cleared, which stops the polling.
        if (www != null)
        {
            if (www.error != null)
            {
                www.Dispose();
                www = null;
            }
            else if (www.isDone)
            {
                userThumnail.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), www.texture, tk2dBaseSprite.Anchor.MiddleCenter, transform);
                www.Dispose();
                www = null;
            }
        }
    }

    public void setFriend(FriendData _friend)
    {
        m_pFriend = _friend;
        // Names of seven or more characters are cut to seven plus "..", so "Player123" shows as
        // "Player1..".
        m_userName.text = _friend.nickName.Length < 7 ? _friend.nickName : _friend.nickName.Substring(0, 7)+"..";
        m_userLv.text = _friend.friendLv.ToString();
	    // With a thumbnail URL, the unit icon is hidden until the downloaded texture is shown;
	    // without one, the friend's unit icon is shown.
	    if (!string.IsNullOrEmpty(_friend.thumnail))
	    {
		    www = new WWW(_friend.thumnail);
	        unitIcon.gameObject.SetActive(false);
	    }
	    else
	    {
            unitIcon.gameObject.SetActive(true);
            unitIcon.SetUnit(UnitItemType.FriendUnit,m_pFriend.friendUnit);
	    }
		for(int i =0;i<3; i++)
		{
	        modeStar[i].SetActive(false);
		}
        // Values 1 to 3 show that many stars, and for two stars they are shifted to x -17 and 17.
        // A value of 4 shows all three as MapStar1; any other value shows none.
        switch (m_pFriend.ClrStgMode)
        {
            case 1:
                modeStar[1].SetActive(true);
                break;
            case 2:
			modeStar[0].SetActive(true);
			modeStar[0].transform.localPosition = new Vector3(-17f,-100f, -1);
                modeStar[1].SetActive(true);
				modeStar[1].transform.localPosition = new Vector3(17f,-100f, -1);
                break;
            case 3:
                modeStar[0].SetActive(true);
                modeStar[1].SetActive(true);
                modeStar[2].SetActive(true);
                break;
			case 4:
	            for (int i = 0; i < 3; i++)
				{
		            modeStar[i].GetComponent<tk2dSprite>().SetSprite("MapStar1");
                    modeStar[i].SetActive(true);
	            } 
                    break;
        }
    }

	void TouchSelectDownBtn()
	{
		m_bTouch = true;
		touchPos = Input.mousePosition;
		// While the button is held, the drag is tracked through tk2d input updates; release
		// unsubscribes.
		tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;
	}
	void TouchMoveUpdate()
	{
		if(m_bTouch)
		{
			moveDiffVector =  Input.mousePosition - touchPos;
			moveDiffVector.y = 0;
			moveDiffVector.z = 0;
			// A horizontal move of 20 pixels or more turns the touch into a drag, so release opens
			// no popup.
			if(Mathf.Abs(moveDiffVector.x) >= 20)
			{
				m_bTouch = false;
			}
		}
    }
    void TouchSelectReleaseBtn()
    {
		if(m_bTouch)
		{
            PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Choise,
                TextData.FriendText[(int)FriendTextValue.viewFriendUnitTitle], string.Format(TextData.FriendText[(int)FriendTextValue.viewFriendUnitText], m_pFriend.nickName), WorldMapFriendViewPopResult));
		}
		m_bTouch = false;
		tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;
    }

    void WorldMapFriendViewPopResult(PopResult res, object o)
    {
        if (res == PopResult.Yes)
        {
            // The friend is stored first so that the reply handler can attach the party to it.
            FriendManager.instance.m_pSelectFriend = m_pFriend;
            NetManager.instance.SendGetMonParies(m_pFriend.friendUserID, reciveFreindPartyInfoDel);
        }
    }

    void reciveFreindPartyInfoDel(Dictionary<string, object> _data)
    {
        FriendManager.instance.setSelectFriendPartyInfo(_data);
        UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.FriendInfoUI, SoundIndex.menu_button_1);
    }
}
