/*
 * Shows the gold and the count for the items in GameData.SellEnchantCubeIdxList. The texts only
 * change when setSell is called.
 */
using UnityEngine;

public class ItemSellSubWindow : MonoBehaviour {
	public tk2dUIItem sellBtn;
	public TextMesh sellGoldTitleText;
	public TextMesh sellCountTitleText;

	public TextMesh sellGoldNumText;
	public TextMesh sellCountText;

	private int m_nSellGold;
	private int m_nSellCount;
	
	public int sellGold {
		get{ return m_nSellGold; }
	}

	public void setSell() {
		update_EquipPrice();
		sellGoldNumText.text = m_nSellGold.ToString();
		sellCountText.text = string.Format( TextData.GlovalText[23], m_nSellCount );
	}

	// Use this for initialization
	void Start () {
		sellGoldTitleText.text = TextData.ShopText[37];
		sellCountTitleText.text = TextData.ShopText[36];
	}

	private void update_EquipPrice() {
		m_nSellGold = 0;
		m_nSellCount = GameData.SellEnchantCubeIdxList.Count;
		for (int i=0; i<m_nSellCount; i++) {
			// Each item is worth 30% of its sellPrice, rounded up per item before summing. For
			// example, 105 becomes 31.5, which becomes 32.
			float fSellGold = GameData.SellEnchantCubeIdxList[i].sellPrice * 0.3f;
			m_nSellGold += Mathf.CeilToInt( fSellGold );
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
