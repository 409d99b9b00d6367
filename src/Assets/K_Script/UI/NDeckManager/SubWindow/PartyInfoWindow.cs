/*
 * Pages three party groups side by side, ListItemWid apart, inside a container that scrolls
 * horizontally. A party is chosen by its button or by dragging the container; either way the
 * container is animated to x = index * -ListItemWid and UpdateGroubSprite moves the highlight
 * under that party's label, publishes the index to GameData and selects the first occupied slot.
 * Unit clicks from any group go through listPartyUnitClickDel to set_SelectUnit, which calls del
 * and, in stage-enter mode, paryUnitClickDel.
 */
using UnityEngine;

public class PartyInfoWindow : MonoBehaviour {
	
	public tk2dUIItem[] partyBtn;	
	public TextMesh[] partyText;	

	public tk2dSprite partySelectImg;
	public tk2dUIScrollableArea partyGroubScroll;
	public Transform partyGroubCont;

	public tk2dUIItem scrollListItem;

	PartyUnitClickDel del;

	PartyUnitClickDel paryUnitClickDel;
	PartyGroupItem[] partyGroubListItem;

	float ListItemWid = 600f;
	float MinMoveLen = 100f;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < partyBtn.Length; i++) {
			partyBtn[i].OnClickUIItem += new System.Action<tk2dUIItem>(partyBtnUI);
			if( i < partyText.Length ) {
				// Labels are the shared text followed by a 1-based number, so button 0 reads as
				// party 1.
				partyText[i].text = TextData.GlovalText[63] + (i+1);
			}
		}
	}

	public void init()
	{
		init(null);
	}

	public int selectUIPartyIndex
	{
		get { return selectPartyIndex; }
	}

	//부대 찾기창에서 들어오는 경우
	private bool m_bShowSelectIconInParyGroub = true;
	public void initStageEnterMode( PartyUnitClickDel _del)
	{
		// The flag is cleared before init, so the first set_SelectUnit call already hides the
		// icons. The handler is stored afterward, and del stays null.
		m_bShowSelectIconInParyGroub = false;
		init(null);
		paryUnitClickDel = _del;		
	}

	public void init(PartyUnitClickDel _del)
	{
		selectPartyIndex = UserMain.instance.selectPartyIndex;
		// Setting both indices to the same value makes the first highlight animation start and end
		// on the current label.
		preSelectPartyIndex = selectPartyIndex;
		GameData.uiPartyIndex = selectPartyIndex;

		// The three groups are built only once. Later calls reuse them and only refresh their
		// party data.
		if( partyGroubListItem == null ) {
			GameObject prefab = Resources.Load("K_UI/UIItem/PartyGroupItem") as GameObject;
			partyGroubListItem = new PartyGroupItem[3];
			Vector3 TempPos = new Vector3(0,0,0);
			for (int i = 0; i < 3; i++) {
				GameObject obj = Instantiate(prefab) as GameObject;
				obj.transform.parent = partyGroubCont;
				TempPos.x = (i*ListItemWid);
				obj.transform.localPosition = TempPos;
				partyGroubListItem[i] = obj.GetComponent<PartyGroupItem>();
				obj.transform.localScale = Vector3.one;
			}

			// 600 * 3 = 1800, which is the total scroll length for the three pages.
			partyGroubScroll.ContentLength = ListItemWid * 3;
		}

		del = _del;
		for (int i = 0; i < 3; i++) {
			partyGroubListItem[i].setParty( i ,UserMain.instance.userPartyDataArr[i], new PartyUnitClickDel(listPartyUnitClickDel) );
		}
		
		// Jumps without animation, e.g. party 2 puts the container at x = -1200.
		partyGroubCont.localPosition = new Vector3( selectPartyIndex*-ListItemWid , 0, 0 );
		
		UpdateGroubSprite();
	}

    public void Release() {
        for (int i = 0; i < 3; i++) {
            partyGroubListItem[i].Release();
        }
        // Destroys this window's own GameObject after the groups are released.
        Destroy(gameObject);
    }

	int selectPartyIndex;
	int preSelectPartyIndex;

	void OnEnable() {
		scrollListItem.OnDown += OnDownEvent;
		scrollListItem.OnUp += OnUpEvent;
	}

	void OnDisable() {
		scrollListItem.OnDown -= OnDownEvent;
		scrollListItem.OnUp -= OnUpEvent;
		// A drag still in progress would leave UpdatePartyList subscribed to the input update, so
		// it is removed here.
		if( m_bListPress ) {
			tk2dUIManager.Instance.OnInputUpdate -= UpdatePartyList;
			m_bListPress = false;			
		}
	}

	void partyBtnUI( tk2dUIItem item ) {
		for (int i = 0; i < partyBtn.Length; i++) {
			if( partyBtn[i] == item ) {
				// Pressing the current party's button does nothing.
				if(selectPartyIndex != i)
				{
					selectPartyIndex = i;
					AnimatePosition.Do(partyGroubCont.gameObject, EZAnimation.ANIM_MODE.FromTo, partyGroubCont.localPosition, 
						new Vector3(selectPartyIndex * -ListItemWid , 0, 0)
						, EZAnimation.linear, 0.3f, 0.0f, null);					
					UpdateGroubSprite();
				}
				break;
			}
		}
	}

	void UpdateGroubSprite() {
		// The highlight keeps its own y and z and takes only the x of the label, so partyText
		// needs an entry for every party index.
		Vector3 beforePos = new Vector3( partyText[preSelectPartyIndex].gameObject.transform.localPosition.x, partySelectImg.transform.localPosition.y, partySelectImg.transform.localPosition.z );
		Vector3 NextPartyPos = new Vector3( partyText[selectPartyIndex].gameObject.transform.localPosition.x, partySelectImg.transform.localPosition.y, partySelectImg.transform.localPosition.z );
		AnimatePosition.Do(partySelectImg.gameObject, EZAnimation.ANIM_MODE.FromTo, beforePos , NextPartyPos, EZAnimation.linear, 0.3f, 0.0f, null);
		
		preSelectPartyIndex = selectPartyIndex;
		GameData.uiPartyIndex = selectPartyIndex;

		int firstSelectUnitSlot = 0;
		// Looks for the first slot with a nonzero unit ID. If all five are empty, slot 0 is
		// selected.
		for (int i = 0; i < 5; i++) {
			if( UserMain.instance.userPartyDataArr[selectPartyIndex].getPartyUnitID(i) != 0 ) {
				firstSelectUnitSlot = i;
				break;
			}
		}
		GameData.uiPartyUnitIndex = firstSelectUnitSlot;
		set_SelectUnit(firstSelectUnitSlot,  UserMain.instance.userPartyDataArr[selectPartyIndex].getPartyUnitID( firstSelectUnitSlot ));
	}

	void listPartyUnitClickDel(int selectIndex, int unitIndex)
	{
		set_SelectUnit ( selectIndex,  unitIndex);

		m_bListPress = false;

		if( paryUnitClickDel != null )
		paryUnitClickDel( selectIndex, unitIndex );
	}

	void set_SelectUnit( int selectIndex, int unitIndex )
	{
		GameData.uiPartyUnitIndex = selectIndex;

		for (int i = 0; i < partyGroubListItem.Length; i++) {
			int nIndex = -1;
			// Only the shown party gets the real slot index, and del is called once for it. The
			// other groups get -1 so their highlight is cleared.
			if( i == selectPartyIndex )	{
				nIndex = selectIndex;
				if(del != null)
					del(selectIndex, unitIndex);
			}
			
			//Deck창에서는 보스 선택이 가능해서, 아이콘 출력,
			//스테이지 입장시에는 각 스테이지 캐릭터 선택화면으로 넘어감.
			if( !m_bShowSelectIconInParyGroub )
			{
				// In stage-enter mode every group gets -1, so no selection icon is shown.
				nIndex = -1;
			}
			
			partyGroubListItem[i].set_SelectObj( nIndex );
		}
	}

	Vector3 scrollingPressDownStartLocalPos;
    Vector3 moveDiffVector;
	Vector3 contBasePos;
	bool m_bListPress = false;

	void OnDownEvent() {
		// The guard prevents a second subscription while a press is already active.
		if( m_bListPress == false ) {
			tk2dUIManager.Instance.OnInputUpdate += UpdatePartyList;
			scrollingPressDownStartLocalPos = Input.mousePosition;
			contBasePos = partyGroubCont.localPosition;
			moveDiffVector = Vector3.zero;
			
			m_bListPress = true;
		}		
	}
	
	void OnUpEvent() {
		if( m_bListPress ) {
			tk2dUIManager.Instance.OnInputUpdate -= UpdatePartyList;
		
			int newSelectIndex = selectPartyIndex;
			// The screen delta is compared with MinMoveLen. For example, at party 1 a drag of -150
			// moves to party 2, and the result is clamped to 0..2. Drags of 100 px or less snap
			// back to the current page.
			if( moveDiffVector.x < -MinMoveLen ) {
				if( (newSelectIndex + 1) < 3 )
				{
					newSelectIndex += 1;			
				}
			}
			else if( moveDiffVector.x > MinMoveLen ) {
				if( (newSelectIndex - 1) >= 0 )
				{
					newSelectIndex -= 1;
				}
			}
		
			AnimatePosition.Do(partyGroubCont.gameObject, EZAnimation.ANIM_MODE.FromTo, partyGroubCont.localPosition, 
				new Vector3(newSelectIndex * -ListItemWid , 0, 0)
				, EZAnimation.linear, 0.3f, 0.0f, null);		
			
			m_bListPress = false;
			// The highlight and GameData are updated only when the page actually changed.
			if( newSelectIndex != selectPartyIndex) {
				selectPartyIndex = newSelectIndex; 
				
				UpdateGroubSprite();
			}
		}
	}

	void UpdatePartyList()
	{
		if( m_bListPress ) {
			moveDiffVector = (Input.mousePosition - scrollingPressDownStartLocalPos); 
			moveDiffVector.y = 0f;
			moveDiffVector.z = 0f;		

			
			// The container follows the pointer horizontally from where it was on press.
			partyGroubCont.localPosition = contBasePos + moveDiffVector;
			// Past 50 px of horizontal movement, every group clears its icons' press state.
			if( Mathf.Abs(moveDiffVector.x) >= 50f )
			{
		
				for (int i = 0; i < 3; i++) {
					partyGroubListItem[i].bScroll = true;
				}
			}
		}
	}
}
