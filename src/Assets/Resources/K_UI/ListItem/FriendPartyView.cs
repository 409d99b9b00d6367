/*
 * Shows the selected friend's parties as three selectable tabs of five unit slots each. Init must
 * run first, because it keeps the main UI whose UnitPrefab is used to create missing slot icons.
 * Choosing a tab reloads the slots from the FriendManager party array and slides the highlight.
 * Tapping a slot scrolls the main UI to that unit.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class FriendPartyView : MonoBehaviour
{
    UnitData SelectCheckUnitData;
    public List<UnitIconObj> UnitList;

    public List<tk2dUIItem> PartySelectBtn;
    int SelecIndex = 0;
    public Transform SelectBackImg;
    public List<tk2dUIItem> PartyListBtn;
    FriendHeroInfoUI m_pMainUI;

    //보스파티 번호
    public TextMesh[] partyText;

    // Use this for initialization
    void Start()
    {
        PartySelectBtn[0].OnClick += () => TouchParty_1();
        PartySelectBtn[1].OnClick += () => TouchParty_2();
        PartySelectBtn[2].OnClick += () => TouchParty_3();

        for (int i = 0; i < PartyListBtn.Count; i++)
        {
            PartyListBtn[i].OnClickUIItem += PartyUnitSelect;
            if(i < partyText.Length)
            {
                // Each party label gets the shared label text followed by its 1-based number, but
                // only for slots that have a text entry.
                partyText[i].text = TextData.GlovalText[63] + (i + 1);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(FriendHeroInfoUI pMainUI)
    {
        m_pMainUI = pMainUI;
        SetPartyList();
    }

    public UnitIconObj CreatePrefab(Transform _parent)
    {
        GameObject itemObj = Instantiate(m_pMainUI.UnitPrefab) as GameObject;
        if (_parent != null)
        {
            Transform MyTrans = itemObj.transform;
            MyTrans.parent = _parent;
            MyTrans.localPosition = Vector3.zero;
            MyTrans.localScale = Vector3.one;
        }
        return itemObj.GetComponent<UnitIconObj>();
    }

    void SetPartyList()
    {
        // SelecIndex selects one entry of the manager's friend party array, so that entry must
        // exist.
        PartyData CheckData = FriendManager.instance.friendPartyDataArr[SelecIndex];

        for (int i = 0; i < 5; i++)
        {
            UnitData Unit = CheckData.getFriendUnitData(i);
            // Slot icons are created lazily and parented under the matching list button, so
            // PartyListBtn needs at least five entries.
            if (i >= UnitList.Count)
            {
                UnitList.Add(CreatePrefab(PartyListBtn[i].transform));
            }
            UnitList[i].SetUnit(UnitItemType.FriendUnit, Unit);

            UnitList[i].SetPartyImage(SelecIndex);
        }
    }

    void SetParty(int _index)
    {
        SelecIndex = _index;

        SetPartyList();

        // The highlight moves to x = 100 * index - 1, for example 199 for the third party, and is
        // animated over 0.1 seconds.
        Vector3 SelectPosi = new Vector3(100 * _index - 1f, 2, -0.1f);
        TransAni.position(SelectBackImg.gameObject).set(SelectPosi, 0.1f);
    }

    void TouchParty_1()
    {
        SetParty(0);
    }

    void TouchParty_2()
    {
        SetParty(1);
    }

    void TouchParty_3()
    {
        SetParty(2);
    }


    void PartyUnitSelect(tk2dUIItem _item)
    {
        // The tapped button's index is matched to the slot at the same index, and its unit is
        // passed to the main UI.
        for (int i = 0; i < PartyListBtn.Count; i++)
        {
            if (PartyListBtn[i] == _item)
            {
                m_pMainUI.MoveScrollPos(UnitList[i].unitdata);
            }
        }
    }
}
