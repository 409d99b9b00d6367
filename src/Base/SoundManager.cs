/*
 * Holds an item waiting to drop: the item, its start and landing positions, its fall time and a
 * boss-item flag. Every value except the flag can be replaced after construction.
 */
using UnityEngine;

public class WaitItemData
{
    private ItemData m_ItemData;
    private Vector3 m_vStartPos;
    private Vector3 m_vDropPos;
    private float m_fFallTime;
    private bool m_bBossItem;

	/// <summary>
	/// The boss flag is written straight to its field because bBossItem has no setter; it is false
	/// when omitted.
	/// </summary>
	public WaitItemData (ItemData _itemData, Vector3 _startPos, Vector3 _dropPos, float _fallTime, bool bBossItem=false)
	{
		itemData = _itemData;
		startPos = _startPos;
		dropPos = _dropPos;
		fallTime = _fallTime;
        m_bBossItem = bBossItem;
	}

    public bool bBossItem
    {
        get { return m_bBossItem; }
    }

	public ItemData itemData {
		get {
			return m_ItemData;
		}
		set {
			m_ItemData = value;
		}
	}

	public Vector3 startPos {
		get {
			return m_vStartPos;
		}
		set {
			m_vStartPos = value;
		}
	}

	public Vector3 dropPos {
		get {
			return m_vDropPos;
		}
		set {
			m_vDropPos = value;
		}
	}

	public float fallTime {
		get {
			return m_fFallTime;
		}
		set {
			m_fFallTime = value;
		}
	}
}
