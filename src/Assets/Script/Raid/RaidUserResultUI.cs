/*
 * Shows one player's raid result row: unit icon, nickname, damage text, a bar scaled against the
 * largest damage, the reward and a friend-invite button. SetData fills the row and tries to show
 * the reward; when it is not yet present, Update polls data.GetItem each frame until it appears,
 * and CreateFlag then stops polling. The invite button hides itself, sends a request and shows a
 * popup with the reply's status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaidUserResultUI : MonoBehaviour {

    public GameObject UnitPrefab;
    public GameObject Prefab_Unit;
    public GameObject Prefab_Item;
    public GameObject ItemBox;

    public Transform UnitTrans;
    public Transform ItemParent;

    private UnitIconObj UnitObj;
    public TextMesh NickName;

    public TextMesh DmgText;
    public tk2dSlicedSprite DmgBar;
    private RaidUserData data;
    public tk2dSprite Point_Sprite;
    public tk2dTextMesh ItemText;

    public tk2dUIItem FriendInviteBtn;
    /// <summary>
    /// Set once a reward has been shown, which ends the polling in Update.
    /// </summary>
    bool CreateFlag = false;
	// Use this for initialization
	void Start () {
        FriendInviteBtn.OnClick += TouchFriendInvitebtn;
	}
	
	// Update is called once per frame
	void Update () {
        // SetData must run before the first Update, since data is dereferenced here.
        if (!CreateFlag)
            if (data.GetItem != null)
            {
                SetItem();
            }
	}
    /// <summary>
    /// 데이터 설정
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_max"></param>
    public void SetData(RaidUserData _data, int _max)
    {
        data = _data;
        // The icon is created only on the first SetData; clearing UnitPrefab marks this, and later
        // calls reuse UnitObj.
        if (UnitPrefab != null)
        {
            GameObject obj = Instantiate(UnitPrefab) as GameObject;
            Transform trans = obj.transform;
            trans.parent = UnitTrans;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            UnitObj = obj.GetComponent<UnitIconObj>();
            UnitPrefab = null;
        }
        NickName.text = _data.NickName;
        DmgText.text = string.Format(TextData.RaidText[7], _data.ResultDmg);
        UnitObj.SetUnit(_data.unit);
        // Width is damage over max times 200; for example 300 of 1500 gives 40, and widths under
        // 20 hide the bar.
        float BarSize = ((float)_data.ResultDmg / (float)_max * 200f);
        DmgBar.gameObject.SetActive(BarSize >= 20f);
        DmgBar.dimensions = new Vector2(BarSize, DmgBar.dimensions.y);

        SetItem();
        // Shown only for a different player with a nonzero user ID.
        FriendInviteBtn.gameObject.SetActive((data.UserID != UserMain.instance.UserID) && (data.UserID != 0));
    }
    /// <summary>
    /// 아이템 설정
    /// </summary>
    void SetItem()
    {
        // When no reward is set, CreateFlag stays false so Update keeps retrying.
        if (data.GetItem != null)
        {
            CreateFlag = true;
            ItemData item = data.GetItem;
            switch (item.itemType)
            {
                case ItemType.Gold:                    
                case ItemType.BLACKCOIN:
                    // Gold and BLACKCOIN share this branch; only the icon differs, and the amount
                    // is shown as text.
                    Point_Sprite.SetSprite(item.itemType == ItemType.BLACKCOIN ? "CommonIcon_blarkcoin_2" : "CommonIcon_38");
                    ItemBox.SetActive(true);
                    ItemText.text = Convert.ToString(item.itemValue);
                    break;
                case ItemType.Unit:
                    // The reward's itemValue is passed as the second constructor argument; Unit
                    // and Enchant rewards each add a new icon under ItemParent.
                    UnitData unitData = new UnitData(0, item.itemValue, 1, 1);
                    CreatePrefab(Prefab_Unit).GetComponent<UnitIconObj>().SetUnit(unitData);
                    break;
                case ItemType.Enchant:
                    EquipmentData equip = new EquipmentData(item.itemValue);
                    CreatePrefab(Prefab_Item).GetComponent<ItemIconObj>().set_EquipmentData(equip);
                    break;
                default:                    
                    Debug.LogError("type == " + item.itemType);
                    break;
            }
        }        
    }

    GameObject CreatePrefab(GameObject _prefab)
    {
        GameObject obj = Instantiate(_prefab) as GameObject;
        Transform trans = obj.transform;
        trans.parent = ItemParent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        return obj;
    }

    void TouchFriendInvitebtn()
    {
        // Hidden at once so the request can't be sent twice from this row.
        FriendInviteBtn.gameObject.SetActive(false);

        NetManager.instance.RequestFriendInvite(data.UserID, TextData.ZeroText, inviteFriendResultDel);
    }

    void inviteFriendResultDel(Dictionary<string, object> data)
    {
        // The Status field of the reply is passed with 65 to the shared friend-result popup.
        int status = JsonDecode.toInt("Status", data);
        PopUpManager.instance.ShowFriendResultPop(status, 65);
    }
}
