/*
 * One row in the friend-unit picker, showing a friend's or random user's unit and whether it can
 * be used now. setFriend sets the state. For a friend still on cooldown, updateTimeText
 * re-schedules itself every second and unlocks the row when the cooldown ends. A tap is recognised
 * between press and release, and horizontal movement cancels it. A confirmed tap toggles the
 * selection and reports it through selectDelegate.
 */
using UnityEngine;

public class FriendUnitListItem : MonoBehaviour {

	public enum FriendSta{
		FriendOn,
		FriendOFf,
		RandUser,
		RandUserOFF
	}
	
	public tk2dUIItem listBtn;
	public GameObject RandUserObj;
	public tk2dSprite selectSprite;
	public UnitIconObj m_pUnitIcon;
	public TextMesh m_userName;
	public GameObject m_lockObj;
	public TextMesh m_coolTime;
	
	FriendSta m_sta;
	FriendData m_pFriend;
	
	public FriendUnitListItemSelectDel selectDelegate;
	
	private bool m_bSelect;
	
	private bool m_bTouch;
	private Vector3 touchPos;
	private Vector3 moveDiffVector;

	void Start () {
		listBtn.OnDown += TouchSelectDownBtn;
		listBtn.OnRelease += TouchSelectReleaseBtn;
	}
	
	public FriendData friendData{
		get {return m_pFriend;}
	}
	public FriendSta listSta{
		get {return m_sta;}
	}
	public bool setFriend(FriendData _friend, FriendSta _sta){
		m_pFriend = _friend;
		m_sta = _sta;

		
		m_lockObj.SetActive(m_sta == FriendSta.FriendOFf);
		m_coolTime.gameObject.SetActive(m_sta == FriendSta.FriendOFf);
		
		RandUserObj.SetActive(m_sta == FriendSta.RandUser);
		
		// A random user whose unit can't be used yet is shown locked and moved to RandUserOFF,
		// which bUse treats as unusable.
		if(m_sta == FriendSta.RandUser && !_friend.isMonUseEnable){
			m_lockObj.SetActive(true);
			m_coolTime.gameObject.SetActive(true);
			
			m_coolTime.text = TextData.FriendText[51];
			m_sta = FriendSta.RandUserOFF;
		}
		
		
		m_pUnitIcon.SetUnit(UnitItemType.FriendUnit, _friend.friendUnit);
		onSelect = false;
		// Names of 7 or more characters show the first 7 plus "..". A 10-character name becomes 7
		// characters and "..", and an exactly 7-character name also gets "..".
		m_userName.text = _friend.nickName.Length < 7 ? _friend.nickName : _friend.nickName.Substring(0,7) + "..";
		
		updateTimeText();
		// Returns the same value as bUse: false for the two locked states.
		return !((m_sta == FriendSta.FriendOFf) || (m_sta == FriendSta.RandUserOFF));
	}
	
	void updateTimeText(){
		if(m_sta == FriendSta.FriendOFf){
			
			bool bEndCoolTime = m_pFriend.isMonUseEnable;
			
			if(!bEndCoolTime){
				m_coolTime.text = m_pFriend.getMonUseTimeString();
				// Invoke by name repeats this method once a second while the cooldown lasts.
				Invoke("updateTimeText", 1);
			}else{
				m_coolTime.gameObject.SetActive(false);
				// Once the cooldown ends, the row becomes usable without being rebuilt.
				m_sta = FriendSta.FriendOn;
				m_lockObj.SetActive(false);
			}
		}
	}
	
	
	public void onClickDel(FriendUnitListItemSelectDel _del){
		selectDelegate = _del;
	}
	
	public bool bUse {
		get {return !((m_sta == FriendSta.FriendOFf) || (m_sta == FriendSta.RandUserOFF));}
	}
	
	public bool onSelect{
		get { return m_bSelect;}
		set {
			m_bSelect = value;
			if(selectSprite.gameObject.activeSelf != m_bSelect){
				selectSprite.gameObject.SetActive(m_bSelect);
			}
		}
	}
	
	
	void TouchSelectDownBtn(){
		if(bUse){
			m_bTouch = true;
			touchPos = Input.mousePosition;
			// The move check is only hooked while a press on a usable row is in progress.
			tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;
		}
	}
	
	void TouchMoveUpdate(){
		if(m_bTouch){
			moveDiffVector = Input.mousePosition - touchPos;
			moveDiffVector.y = 0;
			moveDiffVector.z = 0;
			// A horizontal drag of 20 pixels or more is treated as a list scroll and cancels the
			// tap.
			if(Mathf.Abs(moveDiffVector.x) >= 20){
				m_bTouch = false;
			}
		}
	}
	
	void TouchSelectReleaseBtn(){
		if(m_bTouch && bUse){
			onSelect = !onSelect;
			
			if(selectDelegate != null){
				// Sends this row when it becomes selected and null when it is deselected.
				selectDelegate(onSelect ? this : null);
			}
		}
		
		m_bTouch = false;
		// Unhooked on every release, even when the press never hooked it.
		tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;
	}
	

}
