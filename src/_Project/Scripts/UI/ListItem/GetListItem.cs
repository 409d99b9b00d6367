/*
 * Shows one list entry as either a unit or an enchant item by enabling the matching child view,
 * filling it from the item data, and releasing and hiding the other view. Release clears both
 * views and destroys the rare effect object if one exists.
 */
using UnityEngine;

public class GetListItem : MonoBehaviour
{
    private Transform m_Trans;
    private ItemType itemType;
    public GetUnitItem unitItem;
    public GetEnchantItem enchantItem;
    private GameObject RareEffect;

    private void Awake()
    {
        m_Trans = transform;
    }

    public void set_Item(ItemData _itemData)
    {
        itemType = _itemData.itemType;
        // A unit entry whose itemValue is 0 is not shown as a unit; it falls through to the error
        // log instead.
        if (itemType == ItemType.Unit && _itemData.itemValue != 0)
        {
            unitItem.gameObject.SetActive(true);
            unitItem.set_UnitItem(_itemData.itemValue);
            enchantItem.releaseItem();
            enchantItem.gameObject.SetActive(false);
        }
        else if (itemType == ItemType.Enchant)
        {
            enchantItem.gameObject.SetActive(true);
            // Enchant entries are always shown at Normal grade, since the item data passes no
            // grade here.
            enchantItem.set_EnchantItem(_itemData.itemValue, EquipmentGrade.Normal);
            unitItem.releaseItem();
            unitItem.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogError("Unkown itemType:" + itemType + " itemValue:" + _itemData.itemValue);
        }
    }

    public void Release()
    {
        unitItem.releaseItem();
        enchantItem.releaseItem();
        if (RareEffect != null)
            GameObject.Destroy(RareEffect);
    }

    void Start() { }

    void Update() { }
}
