/*
 * Sets the lock sprite for a party slot: index 0 gets the level-5 lock and any other index the
 * level-10 lock, from the one-hand set or the in-game set depending on the option.
 */
using UnityEngine;

public class PartyLockListItem : MonoBehaviour
{
    public tk2dSprite imgSp;

    public void setLvSprite(int index)
    {
        string str = string.Empty;

        if (UserMain.instance.optionData.OneHandUI)
        {
            str = index == 0 ? "Hero_Slot_Lv5lock" : "Hero_Slot_Lv10lock";
        }else
        {
            str = index == 0 ? "Ingame_cardslot_Lv5lock" : "Ingame_cardslot_Lv10lock";
        }
        imgSp.SetSprite(str);

    }

}
