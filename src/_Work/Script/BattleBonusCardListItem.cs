/*
 * Displays one battle bonus reward card: a gold amount, or an enchant or unit entry handed to a
 * reward list item, plus a multiplier label. set_GiftItemData stores the data (and, in one
 * overload, the index and callbacks), then reset_Data picks which widgets to show by item type. A
 * click passes the card's index to the select callback. move_UIIcon starts a half-second slide and
 * shrink that Update drives, after which the get-item callback receives the index and the state
 * moves to End.
 */
using UnityEngine;

public class BattleBonusCardListItem : MonoBehaviour 
{
 	/// <summary>
 	/// Init is the default and End is final; Update does work only in MoveUI.
 	/// </summary>
 	private enum State {
		Init,
		MoveUI,
		End
	};

	private State state;

	public StageRewardListItem m_GetListItem;
	public tk2dUIItem m_ListItemBtn;

	public tk2dSprite m_GoldIcon;
	public TextMesh m_GoldNumText;

	public tk2dTextMesh multiplyNumText;

	public GameObject cardSelEffect;


	ItemData m_ItemData;

	private SelectItemClickDel selectDel;
	private GetItemDel getItemDel;

    private int index;

	public ItemData itemData
	{
		get
		{
			return m_ItemData;
		}
		set
		{
			m_ItemData = value;
		}
	}

	void Start () 
	{
		m_ListItemBtn.OnClick += ClickUI;
		// The pos property reads this cached transform, so it works only after Start has run.
		m_Trans = transform;

		if(cardSelEffect != null)
		{
			cardSelEffect.SetActive(false);
		}
	}

	void Update()
	{

		if(state == State.MoveUI)
		{
			update_MoveUI ();
		}

	}


	void ClickUI()
	{
		Debug.Log (selectDel);
        if(selectDel != null)
        {
            selectDel(index);
        }
    }


	Transform m_Trans;
	public Vector3 pos
	{
		get
		{
			return m_Trans.localPosition;
		}
        set
        {
            m_Trans.localPosition = value;
        }
    }

    public void showOpenEffect(bool bShow, float zPos)
    {
        if (cardSelEffect != null)
        {
            if(bShow)
            {
                Vector3 pos = cardSelEffect.transform.localPosition;
                // Only z changes, so the effect keeps its x/y layout but draws at the depth the
                // caller chooses.
                pos.z = zPos;
                cardSelEffect.transform.localPosition = pos;                
            }
            cardSelEffect.SetActive(bShow);
        }
    }

	public int listIndex
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

    public void set_GiftItemData(ItemData _itemData, int _index, SelectItemClickDel _selectDel, GetItemDel _getItemDel)
    {

		itemData = _itemData;
        index = _index;
		selectDel = _selectDel;
		getItemDel = _getItemDel;

		reset_Data ();

	}

	/// <summary>
	/// With equipData the multiplier is set after construction; otherwise type, value, level and
	/// multiplier all go to the constructor.
	/// </summary>
	public void set_GiftItemData(ItemType _type, EquipmentData equipData, int _value, int _level, int _multiplyNum)
	{

		if(equipData != null)
		{

			itemData = new ItemData (equipData);
			itemData.multiplyNum = _multiplyNum;
		}else
		{
			itemData = new ItemData (_type, _value, _level, _multiplyNum);

		}

		reset_Data ();
	}

	public void Release()
	{
		if(m_GetListItem != null)
		{
			m_GetListItem.Release();
		}
	}

	void reset_Data()
	{


		if(this == null)
		{
			Debug.LogError ("GiftCardListItem reset_Data this is Null");
			return;
		}
		if(gameObject == null)
		{
			Debug.LogError ("GiftCardListItem reset_Data gameObj is Null");
			return;
		}


		// Gold shows its value as text and hides the reward list item; Enchant and Unit hide the
		// gold widgets and hand the data on; other types leave visibility unchanged.
		switch (itemData.itemType) {
		case ItemType.Enchant:
			m_GoldIcon.gameObject.SetActive (false);
			m_GoldNumText.gameObject.SetActive (false);
			m_GetListItem.set_Item(itemData);

			break;
		case ItemType.Gold:
			m_GoldIcon.gameObject.SetActive (true);
			m_GoldNumText.gameObject.SetActive (true);
			m_GoldNumText.text = itemData.itemValue.ToString();
			m_GetListItem.gameObject.SetActive (false);

			break;
		case ItemType.Unit :

			m_GoldIcon.gameObject.SetActive (false);
			m_GoldNumText.gameObject.SetActive (false);
			m_GetListItem.set_Item(itemData);
			break;

		}

		// A multiplier of 3 shows the formatted label with 3, while 1 or 0 hides it.
		multiplyNumText.gameObject.SetActive (itemData.multiplyNum > 1);

		if(itemData.multiplyNum > 1)
		{
			multiplyNumText.text = string.Format(TextData.GlovalText[10],itemData.multiplyNum);
		}	

	}

	void unitImgLoadComdel(string name)
	{


	}

	public void move_UIIcon(Vector3 iconPos)
	{

		state = State.MoveUI;

		startPos = transform.position;
		// The card keeps its own z, so only x and y travel.
		movePos = new Vector3 (iconPos.x, iconPos.y, transform.position.z);

		Debug.Log ("movePos:" + movePos);

		runTime = 0;
		endTime = 0.5f;

		if(cardSelEffect != null)
		{
			cardSelEffect.SetActive(false);
		}

		AnimateScale.Do (gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.linear, 0.5f);


	}


	private Vector3 startPos;
	private Vector3 movePos;
	private float runTime;
	private float endTime;
	void update_MoveUI()
	{

		runTime += Time.deltaTime;

		// With endTime 0.5, at runTime 0.25 the card is halfway; Lerp clamps fractions above 1 to
		// the target.
		transform.position = Vector3.Lerp (startPos, movePos, runTime/endTime);

		// Moving to End stops Update from calling back again for this move.
		if(runTime >= endTime)
		{

			getItemDel (index);
			state = State.End;
		}


	}
}
