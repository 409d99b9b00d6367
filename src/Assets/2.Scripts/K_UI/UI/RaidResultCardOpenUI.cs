/*
 * Raid reward card screen. ChoiceArray holds one byte per card: 0 for a free card, otherwise a
 * RoomUser index plus one. BringIn registers the static instance, gives each card its slot index
 * and shows who holds which card. When the three-second countdown runs out, Update gives each
 * present user without a card the first free slot, loads each owner's item into the cards,
 * refreshes the name tags and turns the cards. Once Timer passes five seconds it moves on to
 * RaidResultUI.
 */
using UnityEngine;

// 결과 출력 UI
public class RaidResultCardOpenUI : UIBase
{
    /// <summary>
    /// Set in BringIn and cleared in backPopUp.
    /// </summary>
    public static RaidResultCardOpenUI instance = null;

    public RaidCardOpenItem[] m_GiftCardItem;
    public GameObject PrefabUserUnit;

    private const float OpenConstTimer = 3.0f;

    private RaidResultUserInfo[] UserUIArray;

    // 시간끄기
    private float Timer = 0;
    /// <summary>
    /// Counts down from three seconds. The block in Update runs when it crosses zero, and the value
    /// is not reset here.
    /// </summary>
    private float CardOpenTimer = OpenConstTimer;

    void Start()
    {

    }

    void Update()
    {
        Timer += Time.deltaTime;
        if (Timer > 5.0f)
        {
            Timer = 0.0f;
            UIManager.instance.release_UI(SoundIndex.menu_button_1);
            UIManager.instance.addUIMenu(UI_InfoType.RaidResultUI, SoundIndex.menu_button_1);
        }

        if (CardOpenTimer > 0)
        {
            CardOpenTimer -= Time.deltaTime;
            if (CardOpenTimer <= 0)
            {
                // 플레이어는 강제 할당
                for (int i = 0; i < RaidManager.instance.RoomUser.Length; i++)
                {
                    int NullPos = -1;
                    bool SetFlag = false;

                    if (RaidManager.instance.RoomUser[i] != null)
                    {
                        for (int j = 0; j < RaidManager.instance.ChoiceArray.Length; j++)
                        {
                            byte chUser = RaidManager.instance.ChoiceArray[j];
                            // Example: with ChoiceArray [2,0,1] and user 2 present, card 0 belongs
                            // to RoomUser[1] and card 2 to RoomUser[0]. No entry matches user 2,
                            // NullPos ends at 1, and ChoiceArray[1] becomes 3.
                            int chIndex = chUser - 1;

                            if (chIndex < 0 && NullPos < 0)
                            {
                                NullPos = j;
                            }

                            if (i == chIndex)
                            {
                                SetFlag = true;
                                break;
                            }
                        }

                        if (!SetFlag)
                        {
                            RaidManager.instance.ChoiceArray[NullPos] = (byte)(i + 1);
                        }
                    }
                }

                SetItemData();
                // 해당 유저 벗겨버려야 함
                SetItemSelectUser();

                // 뒤집어 버립니다.
                for (int i = 0; i < RaidManager.instance.RoomUser.Length; i++)
                {
                    // One card is turned per RoomUser slot, by index. Cards holding no item skip
                    // the turn inside SetRotation.
                    m_GiftCardItem[i].SetRotation();
                }
            }
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();
        instance = null;
    }

    public override void BringIn()
    {
        base.BringIn();
        instance = this;
        // Public so the name tags can be redrawn, but only while the countdown still runs.
        SetDataRefeshUI();

        // 인덱스만 설정
        for (int i = 0; i < m_GiftCardItem.Length; i++)
        {
            m_GiftCardItem[i].Set_Data(i);
        }
    }

    // 데이터 리플레쉬
    public void SetDataRefeshUI()
    {
        if (CardOpenTimer > 0)
        {
            SetItemSelectUser();
        }
    }
    void SetItemData()
    {
        for (int i = 0; i < m_GiftCardItem.Length; i++)
        {
            var item = RaidManager.instance.ChoiceArray[i];
            int index = item - 1;

            RaidUserData user = null;
            // A free card gives index -1 and gets a null item.
            if (index >= 0)
            {
                user = RaidManager.instance.RoomUser[index];
            }

            if (user != null && user.GetItem != null)
            {
                m_GiftCardItem[i].Set_Data(user.GetItem);
            }
            else
            {
                m_GiftCardItem[i].Set_Data(null);
            }
        }
    }

    void SetItemSelectUser()
    {
        if (UserUIArray == null)
        {
            // One name tag is built per card, on first use, under the cards' shared parent. Each
            // is placed at its card's world position plus (0, 88, -10).
            UserUIArray = new RaidResultUserInfo[m_GiftCardItem.Length];
                Transform parent = m_GiftCardItem[0].transform.parent;
            for (int j = 0; j < UserUIArray.Length; j++)
            {
                Transform trans = m_GiftCardItem[j].transform;
                var objBox = ObjectLib.CreateObj(PrefabUserUnit, parent);
                UserUIArray[j] = objBox.GetComponent<RaidResultUserInfo>();
                objBox.transform.position = trans.position + new Vector3(0, 88, -10);
            }
        }

        for (int i = 0; i < UserUIArray.Length; i++)
        {
            byte chUser = RaidManager.instance.ChoiceArray[i];
            int chIndex = chUser - 1;

            // A tag shows a user only when chUser is between 1 and RoomUser.Length. Otherwise it
            // is hidden through SetData(null).
            if (RaidManager.instance.RoomUser.Length > chIndex && 0 < chUser)
            {
                UserUIArray[i].SetData(RaidManager.instance.RoomUser[chIndex]);
            }
            else
            {
                UserUIArray[i].SetData(null);
            }
        }
    }
}
