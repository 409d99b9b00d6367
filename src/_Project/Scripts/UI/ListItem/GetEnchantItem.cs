/*
 * Shows one enchant card. It looks up the equipment table row for a table ID, requests the card
 * image by path and builds the sprite in the load callback, fills the effect-value text and
 * toggles a grade effect. The image path is kept so releaseItem can clear the sprite and release
 * the image once, then forget it; a second releaseItem call does nothing.
 */
using UnityEngine;

public class GetEnchantItem : MonoBehaviour
{
    public tk2dSpriteFromTexture enchantCardImg;
    public tk2dSprite enchantTypeImg;
   
    public TextMesh perText;
    public GameObject effectObj;

    private string imgName;

    public void set_EnchantItem(EquipmentData _cubeData)
    {
        set_EnchantItem(_cubeData.tableID, _cubeData.grade);
    }

    public void set_EnchantItem(int tableID, EquipmentGrade grade)
    {
        EquipmentTableData _equipData = TableDataManager.instance.get_EquipmentTableData(tableID);

        imgName = TextData.EquipmentCardPath(tableID);
        ImageManager.instance.loadImage(imgName, new loadCompleteDel(imgLoadComdel));
        updateListItem(_equipData, _equipData.starNum);

        // The grade is cast to int, and values of 3 and above show the effect object.
        if (effectObj != null)
            effectObj.SetActive((int)grade >= 3);
    }

    public void updateListItem(EquipmentTableData table, int _nStar)
    {
        if (perText != null)
            perText.text = string.Format(TextData.GlovalText[9], table.effectValue);
    }

    private void imgLoadComdel(string name)
    {
        enchantCardImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(name), tk2dBaseSprite.Anchor.MiddleCenter, transform);
    }
    public void releaseItem()
    {
        if (!string.IsNullOrEmpty(imgName))
        {
            enchantCardImg.Clear();
            ImageManager.instance.releaseImage(imgName);
            imgName = null;
        }
    }
}
