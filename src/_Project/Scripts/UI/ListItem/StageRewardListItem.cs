/*
 * A reward slot. For a unit with a nonzero value or an enchant item, it instantiates the matching
 * icon prefab under that type's anchor transform and fills it from the item data. Release forwards
 * to whichever icon was made.
 */
using UnityEngine;

public class StageRewardListItem : MonoBehaviour
{
    private ItemType itemType;

    public UnityEngine.Transform unitTrans;
    public UnityEngine.Transform equipTrans;
    private UnitIconObj unitItem;
    private ItemIconObj equiptItem;

    public void set_Item(ItemData _itemData)
    {
        itemType = _itemData.itemType;
        if (TextData.debug) Debug.Log("set_Item" + itemType + " : " + _itemData.itemValue);

        // A unit reward with itemValue 0 creates nothing; otherwise the value goes to SetUnitTable
        // as a table unit.
        if (itemType == ItemType.Unit && _itemData.itemValue != 0)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("K_UI/ListItem/UnitIconObj"));
            obj.transform.parent = unitTrans;
            // Resets scale and position so the icon sits at its anchor's origin after parenting.
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;

            unitItem = obj.GetComponent<UnitIconObj>();

            if (unitItem != null)
            {
                unitItem.SetUnitTable(UnitItemType.TableUnit, _itemData.itemValue);
            }
        }
        else if (itemType == ItemType.Enchant)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("K_UI/ListItem/ItemIconObj"));
            obj.transform.parent = equipTrans;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;

            equiptItem = obj.GetComponent<ItemIconObj>();

            if (equiptItem != null)
            {
                equiptItem.set_EquipmentData(_itemData.equipData, false, null, null);
            }
        }
    }

    public void Release()
    {
        if (unitItem != null)
        {
            unitItem.Release();
        }

        if (equiptItem != null)
        {
            equiptItem.Release();
        }
    }
}
