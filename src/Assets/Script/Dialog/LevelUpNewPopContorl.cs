/*
 * Fills a level-up popup with the gains between the player's current level and the level before
 * it, taken from the level table, and shifts the layout for two-digit levels.
 */
using UnityEngine;

public class LevelUpNewPopContorl : MissionPopControl
{
    public tk2dTextMesh Level_Text;
    public Transform LevelUpSubTrans;
    //보상아이템 텍스트
    public TextMesh[] GetAddCount_Text;

    void Awake()
    {
        // HideParent starts hidden, and initPopUp hides it again when the popup is filled.
        HideParent.SetActive(false);
    }

    void Start()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    void Update()
    {
        // The base SizeUpdate runs every frame.
        SizeUpdate();
    }

    public override void initPopUp(PopupData _popupData)
    {
        m_popupData = _popupData;
        PopupSound = SoundIndex.result_levelup;
        HideParent.SetActive(false);
        state = MissionPopupState.OPEN;

        //레벨 업 획득 값
        int Level = UserMain.instance.playerLv;
        int oldLv = Level - 1;
        // Each gain is the table maximum at this level minus the maximum at the previous level.
        // For example, maxStamina 50 at level 9 and 52 at level 10 shows 2.
        int getHp = TableDataManager.instance.getNowUserLevel(Level).maxHp - TableDataManager.instance.getNowUserLevel(oldLv).maxHp;
        int getSta = TableDataManager.instance.getNowUserLevel(Level).maxStamina - TableDataManager.instance.getNowUserLevel(oldLv).maxStamina;
        int getFeiend = TableDataManager.instance.getNowUserLevel(Level).maxFriendNum - TableDataManager.instance.getNowUserLevel(oldLv).maxFriendNum;
        int getMaxEquip = TableDataManager.instance.getNowUserLevel(Level).maxEquipNum - TableDataManager.instance.getNowUserLevel(oldLv).maxEquipNum;

        GetAddCount_Text[0].text = string.Format(TextData.GlovalText[31], getSta);
        GetAddCount_Text[1].text = string.Format(TextData.GlovalText[32], getFeiend);
        GetAddCount_Text[2].text = string.Format(TextData.GlovalText[33], getMaxEquip);
        GetAddCount_Text[3].text = string.Format(TextData.GlovalText[34], getHp);

        Level_Text.text = Level.ToString();
        // Two-digit levels push the sub element 47 to the right and move its parent 23.5 to the
        // left, half that amount, so the pair stays centred.
        if (Level >= 10)
        {
            LevelUpSubTrans.localPosition += new Vector3(47, 0, 0);
            LevelUpSubTrans.parent.localPosition += new Vector3(-23.5f, 0, 0);
        }
    }
}
