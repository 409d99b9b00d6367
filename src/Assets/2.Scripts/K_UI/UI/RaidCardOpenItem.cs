/*
 * A face-down reward card on the raid result screen. It first gets a slot index, and later an
 * ItemData that shows either a currency icon with an amount or a unit or enchant item. SetRotation
 * turns the card, and OpenFlag is set only when that animation ends. Until then, tapping an
 * unclaimed slot asks the server for the item in this slot.
 */
using UnityEngine;
using System;

// 레이드 보스 선택 카드
public class RaidCardOpenItem : MonoBehaviour
{
    public StageRewardListItem m_GetListItem;
    public tk2dUIItem m_ListItemBtn;
    public tk2dSprite m_GoldIcon;
    public TextMesh m_GoldNumText;

    public tk2dTextMesh multiplyNumText; // 유닛 획득 수량 
    public GameObject cardSelEffect; // 선택 이펙트

    private ItemData data;

    // 인덱스
    private int Index;
    /// <summary>
    /// Set by TransEndFunction once the flip finishes. After that, taps are ignored.
    /// </summary>
    private bool OpenFlag;

    void Start()
    {
        m_ListItemBtn.OnClick += TouchCard;
        // The card starts turned 180 degrees on Y, and SetRotation animates it back to zero.
        transform.localEulerAngles = new Vector3(0, 180, 0);
    }

    void Update()
    {

    }

    // 아이템 설정
    public void Set_Data(int _index)
    {
        Index = _index;
    }

    // 아이템 설정
    public void Set_Data(ItemData _item)
    {
        // The unit count label is hidden for every item. A null item changes nothing else but
        // clears data, so a later SetRotation does nothing.
        multiplyNumText.gameObject.SetActive(false);

        data = _item;

        if (_item != null)
        {
            switch (_item.itemType)
            {
                case ItemType.Gold:
                case ItemType.BLACKCOIN:
                    m_GoldIcon.gameObject.SetActive(true);
                    m_GoldNumText.gameObject.SetActive(true);

                    m_GetListItem.gameObject.SetActive(false);
                        
                    // Black coin and gold share the icon and amount label and differ only in the
                    // sprite.
                    m_GoldIcon.SetSprite((_item.itemType == ItemType.BLACKCOIN) ? "CommonIcon_blarkcoin_2" : "CommonIcon_38");
                    m_GoldNumText.text = _item.itemValue.ToString();
                    break;

                    case ItemType.Unit:
                    case ItemType.Enchant:
                        m_GoldIcon.gameObject.SetActive(false);
                        m_GoldNumText.gameObject.SetActive(false);

                        m_GetListItem.set_Item(_item);

                        m_GetListItem.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                        break;

                default:
                    Debug.LogError("type == " + _item.itemType);

                    break;
            }
        }
    }

    public void SetRotation()
    {
        // Cards with no item stay turned.
        if (data == null)
        {
            return;
        }

        TransAni.Rotate(gameObject).set(
            Vector3.zero,
            0.3f,
            0,
            null,
            null,
            null,
            TransEndFunction
            );
    }
    void TransEndFunction(Trans _trans)
    {
        OpenFlag = true;
    }
    void TouchCard()
    {
        if (OpenFlag)
        {
            return;
        }
        // A non-zero ChoiceArray entry means the slot already has an owner, so no request is sent.
        if (RaidManager.instance.ChoiceArray[(int)Index] != 0)
        {
            return;
        }
        NetSockets.instance.SendGetItem(GameData.selectItem, Index);
    }
}
