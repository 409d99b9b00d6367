/*
 * Shows a unit's display window and its six equipment slot icons. set_UnitData creates
 * UnitShowWindow under unitShowWindowTr the first time it runs. On its first non-null call it also
 * creates six ItemIconObj instances under the itemObj slots; later calls only rebind data and the
 * click delegate. reset_Select and refresh_Data touch every slot, so they rely on set_UnitData
 * having created the icons.
 */
using UnityEngine;

public class UnitInfoWindow : MonoBehaviour 
{
	public Transform unitShowWindowTr;
	
	public GameObject[]	itemObj;
	private UnitShowWindow unitShowWindow;
	
	private UnitData m_UnitData;
	private int m_nTableID;
	
	private bool bInit = false;
	
	public ItemIconObj[] itemIconObjArr
	{
		get
		{
			return m_ItemIconObjArr;
		}
	}
	
	private ItemIconObj[] m_ItemIconObjArr = new ItemIconObj[6];	
	
	public UnitData unitData
	{
		get
		{
			return m_UnitData;
		}
	}
	
	/// <summary>
	/// Matches by reference on itemData; returns null for null input or when no slot holds that
	/// object.
	/// </summary>
	public ItemIconObj get_ItemIconForData(EquipmentData data)
	{
		if(data == null)
			return null;
		
		for(int i=0; i<m_ItemIconObjArr.Length; i++)
		{
			if(m_ItemIconObjArr[i] != null && m_ItemIconObjArr[i].itemData == data)
				return m_ItemIconObjArr[i];
		}
		
		return null;
	}
	
	public void set_ActiveGanghwaEffect(bool bActive)
	{
		if(unitShowWindow != null)
		{
			unitShowWindow.set_ActiveGanghwaEffect(bActive);
		}
	}
	
	public void set_UnitData(UnitData _unitData, ItemIconClickDel _del)
	{
		if(unitShowWindow == null)
		{
			GameObject newObj = Instantiate(Resources.Load("K_UI/UIItem/UnitShowWindow")) as GameObject;
			
			newObj.transform.parent = unitShowWindowTr;
			newObj.transform.localPosition = Vector3.zero;
			
			unitShowWindow = newObj.GetComponent<UnitShowWindow>();
		}
		
		// The show window receives the data before the null check below, so a null unit still
		// reaches it.
		unitShowWindow.set_UnitData(_unitData);
		
		m_UnitData = _unitData;
		
		if(unitData == null)
		{
			Debug.LogError("UnitInfoWindow UnitData is Null");
			return;
		}
		
		// The icons are created once and reused; each call rebinds _del along with the slot data.
		if(bInit == false)
		{
			GameObject itemIconObj = Resources.Load("K_UI/ListItem/ItemIconObj") as GameObject;
			
			for(int i=0; i<6; i++)
			{
				GameObject newObj = Instantiate(itemIconObj) as GameObject;
				
				newObj.transform.parent = itemObj[i].transform;
				m_ItemIconObjArr[i] = newObj.GetComponent<ItemIconObj>();
				// Slot index i doubles as the EquipmentType, so slotData order must follow that
				// enum.
				m_ItemIconObjArr[i].set_EquipmentData(unitData.slotData[i], true, _del, (EquipmentType)i);
				
				m_ItemIconObjArr[i].transform.localPosition = new Vector3(0, 0, -1);
				m_ItemIconObjArr[i].transform.localScale = Vector3.one;
			}
			
			bInit = true;
		}
		else
		{
			
			for(int i=0; i<6; i++)
			{
				m_ItemIconObjArr[i].set_EquipmentData(unitData.slotData[i], true, _del, (EquipmentType)i);
			}
		}
	}
	
	public void reset_Select()
	{
		for(int i=0; i<m_ItemIconObjArr.Length; i++)
		{
			m_ItemIconObjArr[i].set_SelectImg(false, CheckImgType.OutLine);
		}
	}
	
	public void refresh_Data()
	{
		for(int i=0; i<m_ItemIconObjArr.Length; i++)
		{
			m_ItemIconObjArr[i].refresh_Data();
		}
	}
	void Start () 
	{
	
	}


}
