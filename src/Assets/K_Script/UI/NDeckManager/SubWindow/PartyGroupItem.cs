/*
 * Shows one party's five slots. On the first setParty call it creates the slot objects: slots
 * below the player's level cap get a unit icon stored in partyUnitArr, and the remaining slots get
 * a lock object that is not stored. setParty then gives each unlocked icon its party unit and a
 * click delegate. set_SelectObj, bScroll and Release touch only the stored unlocked icons.
 */
using UnityEngine;


/// <summary>
/// Carries the clicked slot index first and a second index passed through from the icon.
/// </summary>
public delegate void PartyUnitClickDel( int _selectIndex, int _partyUnitIndex );

public class PartyGroupItem : MonoBehaviour {

	public Transform[] listItmeParent = new Transform[5];
	public GameObject partyUnitObj;
	public GameObject partyLockObj;

	PartyUnitIconObj[] partyUnitArr;
	bool m_bInit = false;
	int m_nPartyNumIndex;

	void Init()	{
		if( m_bInit == false )	{
			m_nPartyNumIndex = DefineClass.getLvPartyIndex( UserMain.instance.playerLv  );
			// The array length equals the level cap, so every later loop bounded by the same cap
			// stays inside it and never reaches the lock slots.
			partyUnitArr = new PartyUnitIconObj[ DefineClass.MAX_PARTYUNITNUMByLv[m_nPartyNumIndex] ];

			//제한된 애들은 만들지 않는다.
			int i = 0;
			for (i = 0; i <  DefineClass.MAX_PARTYUNITNUMByLv[ m_nPartyNumIndex ]; i++) {
				if( partyUnitArr[i] == null ) {
					makeListItem( false,  i);				
				}
			}
			// i continues from the cap, so with a cap of 3 slots 3 and 4 get lock objects.
			for( ; i < 5; i++ ) {
				makeListItem(true, i);
			}
			
			m_bInit = true;
		}
	}

	public void set_SelectObj( int index )	{
		for (int i = 0; i < partyUnitArr.Length; i++) {
			partyUnitArr[i].set_SelectImg(index == i);			
		}
	}

	public void setParty( int nPartyIndex, PartyData _data, PartyUnitClickDel _del )	{
		// Combining creates a new delegate that runs the caller's handler and then
		// PartyUnitClickEvent; the caller's own delegate is left unchanged.
		_del += new PartyUnitClickDel( PartyUnitClickEvent );

		Init();
		if( UserMain.instance == null)
		{
			Debug.LogError("UserMain.instance == null");	
		}
		
		int i = 0;
		for( i = 0; i <  DefineClass.MAX_PARTYUNITNUMByLv[ m_nPartyNumIndex ]; i++ ) {
			partyUnitArr[i].set_PartyUnit( UserMain.instance.get_UnitData(_data.getPartyUnitID(i)), _del, i );
		}
	}

	void makeListItem( bool bLock, int index )
	{
		GameObject obj = Instantiate(( bLock ? partyLockObj : partyUnitObj) ) as GameObject;
		obj.transform.parent = listItmeParent[index];
		obj.transform.localPosition = Vector3.zero;
		// Uses the parent's world scale as the local scale.
		obj.transform.localScale = listItmeParent[index].lossyScale;
			
		if( bLock ) {
			// Lock icons get no unit and no click delegate.
			obj.GetComponent<PartyUnitIconObj>().set_PartyUnit( null, null, index );
			obj.GetComponent<PartyUnitIconObj>().set_LockIcon();

			return;
		}
		
		partyUnitArr[index] = obj.GetComponent<PartyUnitIconObj>();		
		
		
	}
	
		
	/// <summary>
	/// Writes the looked-up unit and the clicked slot into GameData even when the lookup is null.
	/// </summary>
	void PartyUnitClickEvent( int _selectIndex, int index )
	{
		UnitData _selectUnitData = UserMain.instance.get_UnitData( index );
		if(  _selectUnitData == null )
		{
			Debug.LogError("Unit is Null");
		}
		else
		{
			Debug.Log ("ListItemClickEvent:" + index + " UnitTableID:" + _selectUnitData.tableID);
		}

		GameData.selectUnitData = _selectUnitData;
		GameData.selectUnitSlotIndex = _selectIndex;
	}

	public bool bScroll
	{
		set{
			// Only true does anything: it clears bPress on each unlocked icon, and false is
			// ignored.
			if( value )				
			for( int i = 0; i < DefineClass.MAX_PARTYUNITNUMByLv[ m_nPartyNumIndex ]; i++ ) {
				partyUnitArr[i].bPress = false;
			}
		}
	}

	public void Release()
	{
		for( int i = 0; i < DefineClass.MAX_PARTYUNITNUMByLv[ m_nPartyNumIndex ]; i++ ) {
			partyUnitArr[i].Release();
		}
	}
}
