/*
 * Lists recommended friends, searches for a player by nickname, and sends invites. initUI lays out
 * one row per entry in FriendManager's recommended list. A successful search replaces all rows
 * with the single result. Inviting from a row sends the request, shows the result popup, then
 * removes that row and closes the gap. Rows are 160 units apart, and the scroll length follows the
 * row count.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendFindWindow : FriendSubUI {
	
	public GameObject basePrefab;
	public tk2dUIItem btn_search;
	public TextLabel emptyText;
	public TextLabel InputText;
	public tk2dUIScrollableArea m_scrollList;
	public Transform listParentTrans;

	private string serchUserName;

	private FriendData m_pSearchFriend;
	private FriendListItem m_selectItem;

	private List<FriendListItem> pageList = new List<FriendListItem>();
	
	float itemPageHei = 160f;
	
	
	public override void initUI () {
		base.initUI ();

		makeFriendList ();
	}
	
	public override void refreshUI () {
		
	}

	void Start () {
		btn_search.OnClick += TouchSearchBtn;
		emptyText.text = TextData.FriendText [28];
	}

	public void inputKeyboard () {		
		// Trims spaces from both ends of the entered name.
		InputText.text = InputText.text.Trim(); // 문자열 좌우 공백 제거
	}

	private void TouchSearchBtn() {
		// Names that fail checkUserNickStr send nothing. The player's own nickname shows an alert
		// instead of a request.
		if(TextData.checkUserNickStr(InputText.text)) {
			if(!InputText.text.Equals(UserMain.instance.playerNickName)) {
				NetManager.instance.ReqFriendSearch(InputText.text, new netReciveDataDel(reciveSearchResult));
			} else {
				PopUpManager.instance.addAlertPopDialog(TextData.FriendText[49]);
			}
		}
	}

	private void reciveSearchResult(Dictionary<string,object> _data){
		int _status = JsonDecode.toInt("Status", _data);
		// The result row is shown only when the popup helper reports success for this status.
		bool pResult = PopUpManager.instance.ShowFriendResultPop(_status, -1);
		if(pResult){
			showSearchFriendList(new FriendData(FriendTap.Find, _data));
		}
	}
	

	private void makeFriendList() {
		List<FriendData> _FriendList = FriendManager.instance.recmFriendList;
		int count = 0;
		if(TextData.debug) Debug.Log ("_FriendList Count " + _FriendList.Count);
		for(count = 0 ; count < _FriendList.Count; count ++) {
			makeListItem (count, _FriendList[count]);
		}
		updateListContentLength ();
	}

	private void makeListItem(int _cnt, FriendData data){
		GameObject pOb = Instantiate(basePrefab) as GameObject;	
		pOb.SetActive(true);
		pOb.transform.parent = listParentTrans;
		// Row n sits at y = 230 - 160n, so the third row (n = 2) is at -90.
		pOb.transform.localPosition = new Vector3(300f, 230f - _cnt * itemPageHei, -0.6f);
		
		FriendListItem pItem = pOb.GetComponent<FriendListItem>();
		// The number passed to the row is one-based.
		pItem.setFriend(FriendTap.Find, data,(_cnt + 1), listItemEventDel);
		pageList.Add(pItem);
	}

	private void updateListContentLength() {
		int cnt = pageList.Count;
		if (cnt == 0) {
			// An empty list still gets one row's length, 160.
			cnt = 1;		
		} 
		float len = (itemPageHei * cnt);
		m_scrollList.ContentLength = len;
		m_scrollList.BackgroundOverUpdate();
	}
	
	
	private void listItemEventDel(FriendListItem item,PopResult res){
		// The row is remembered so that the response handler knows which row to remove.
		m_selectItem = item;
		NetManager.instance.RequestFriendInvite(item.fData.friendUserID,  TextData.ZeroText, new netReciveDataDel(inviteFriendResultDel));
	}
	
	private void inviteFriendResultDel(Dictionary<string,object> data){
		int nStatus = JsonDecode.toInt("Status", data);
		PopUpManager.instance.ShowFriendResultPop(nStatus, 65);
		// The row is removed whatever status the invite returned.
		removeIistItem(m_selectItem);
		m_selectItem = null;
	}
	
	private void removeIistItem(FriendListItem item){
		// Rows after the removed one move up a slot and are renumbered before the removal.
		// Removing index 1 of 4 moves rows 2 and 3 into slots 1 and 2, numbered 2 and 3.
		int begin = pageList.IndexOf(item)+1;
		for(int i=begin;i<pageList.Count;i++){
			pageList[i].transform.localPosition = new Vector3(300f, 230f - (i-1) * itemPageHei, -0.6f);
			pageList[i].updatePageNum(i);
		}
		
		pageList.Remove(item);
		Destroy(item.gameObject);
		updateListContentLength();
	}
	
	private void showSearchFriendList(FriendData pData){
		if(pData == null) {
			return;
		}

		int i = 0;
		// Destroys all existing rows so the search result is drawn alone in slot 0.
		for(i = 0 ; i < pageList.Count ; ++i) {
			Destroy(pageList[i].gameObject);
		}
		pageList.Clear ();

		makeListItem (0, pData);
		updateListContentLength ();
	}
}
