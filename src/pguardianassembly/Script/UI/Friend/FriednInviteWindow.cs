/*
 * Shows a paged grid of friends to invite, along with invite-mission tabs, counters and a reward
 * banner. initUI builds one template page of 3 by 5 inactive items, builds the candidate list, and
 * then places at most three page objects side by side. With three pages, scrolling recycles them:
 * the page that leaves the view is moved to the slot about to appear and refilled, so only three
 * page objects exist for any friend count. updateUI syncs tabs and counters from FriendManager,
 * and refreshUI also refreshes every page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriednInviteWindow : FriendSubUI {
	
	public tk2dSpriteFromTexture rewardBannerTex;
	public tk2dUIItem kakaoInviteBtn;
	public tk2dUIToggleButton[] ToggleBtns;

	public GameObject basePrefab;
	public GameObject[] CompleteIcon;
	public TextMesh totalInviteText;
	public TextMesh nowInviteText;
	public TextMesh maxInviteText;

	public tk2dUIScrollableArea m_scroll;
	public Transform listContainer;


	private FriendInviteListGroub pageListItem;
	private List<FriendInviteListGroub> pageList = new List<FriendInviteListGroub>();

	/// <summary>
	/// Starts at -1 so that the first SetTapBtnSelectedIndex call sees a change unless the mission
	/// index is also -1.
	/// </summary>
	private int selectedTapIndex = -1;

	private List<KakaoFriends.Friend> inviteListItem = new List<KakaoFriends.Friend>();
	

	private int maxWidNum = 5; // 페이지당 리스트 폭 개수

	private int maxLine = 3; // 페이지당 리스트 라인 개수

	private float groubPageWid = 500f; // 화면상의 각 페이지 폭에 해당하는 값

	private int m_pageNum;
	private int m_maxPageNum;
	/// <summary>
	/// The number of page objects, from 1 to 3. Recycling on scroll only happens at 3.
	/// </summary>
	private int maxVisiblePage = 1;
	/// <summary>
	/// The leftmost page index as of the last UpdateListGraphics change; it starts at 0.
	/// </summary>
	private int m_nVisibleItemIndex;
	private float m_nScrollOffset;
	private int m_nfirstVisibleIndex;

	private string bannerImgURL;
	private Vector3 groubListPos;

	void Start () {
		kakaoInviteBtn.OnClick += TouchKakaoInviteBtn;
	}

	
	public override void initUI () {
		base.initUI ();

		makePageGroubListItem ();

		makeFriendList ();

		updateUI ();
	}

	public override void refreshUI () {
		updateUI ();
		for(int i = 0 ; i < pageList.Count ; ++i) {
			pageList[i].refreshListItem();
		}
	}

	private void SetTapBtnSelectedIndex() {
		// Tabs, completion icons and the banner are rebuilt only when FriendManager's mission
		// index has changed since the last call.
		if (selectedTapIndex != FriendManager.instance.kakaoInviteMissionIndex)
		{
			selectedTapIndex = FriendManager.instance.kakaoInviteMissionIndex;
			// cancel selection on buttons
			foreach (tk2dUIToggleButton _Sel in ToggleBtns)
			{
				if (_Sel != null)
				{
					_Sel.IsOn = false;
					// Removing before adding keeps exactly one TouchTap handler per button,
					// however often this block runs.
					_Sel.uiItem.OnClickUIItem -= TouchTap;
					_Sel.uiItem.OnClickUIItem += TouchTap;
				}
			}
			
			tk2dUIToggleButton clickedElementtoToggle = null;
			// assign currently clicked button
			if (selectedTapIndex >= 0 && selectedTapIndex < ToggleBtns.Length)
			{
				clickedElementtoToggle = ToggleBtns[selectedTapIndex];
				clickedElementtoToggle.IsOn = true;
			}


			for(int i = 0 ; i < CompleteIcon.Length ; ++i) {
				// Marks the tabs before the current mission as complete. For example, index 2
				// shows icons 0 and 1.
				CompleteIcon[i].SetActive(selectedTapIndex > i);
			}

			// The banner is downloaded again only when the URL for the selected mission differs
			// from the one last loaded.
			if(bannerImgURL != FriendManager.instance.inviteBannerURL[selectedTapIndex]) {
				bannerImgURL = FriendManager.instance.inviteBannerURL[selectedTapIndex];
				if(!string.IsNullOrEmpty(bannerImgURL)) {
					StartCoroutine(loadBannerTex(bannerImgURL));
				}
			}
		}
	}

	private IEnumerator loadBannerTex(string url) {
		WWW www = new WWW (url);
		yield return www;
		if(www.isDone) {
			// Builds the banner sprite from the downloaded texture; the request is disposed
			// afterwards in either case.
			rewardBannerTex.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), www.texture, tk2dBaseSprite.Anchor.MiddleCenter, transform);
		}
		www.Dispose ();
	}

	private void TouchTap(tk2dUIItem btn) {
		for(int i = 0; i < ToggleBtns.Length; i++) {
			if(ToggleBtns[i].uiItem == btn) {
				// Tapping a tab beyond the current mission shows an alert built from
				// FriendText[54] and the current mission's text, FriendText[55 + index].
				if(selectedTapIndex < i) {
					PopUpManager.instance.addAlertPopDialog(string.Format(TextData.FriendText[54], TextData.FriendText[55 + selectedTapIndex]));
				} 
				ToggleBtns[i].IsOn = !ToggleBtns[i].IsOn;
				break;
			}
		}
	}


	public void updateUI() {
		SetTapBtnSelectedIndex ();

		totalInviteText.text = UserMain.instance.kakaoInviteCount.ToString ();
		nowInviteText.text = FriendManager.instance.kakaoInviteNowNum.ToString ();
		maxInviteText.text = FriendManager.instance.kakaoInviteMaxNum.ToString ();
	}

	public void TouchKakaoInviteBtn() {
		FriendManager.instance.sendKakaoInviteMsg ();
	}

	
	private void OnEnable()
	{
		m_scroll.OnScroll += OnScroll;
	}
	
	private void OnDisable()
	{
		m_scroll.OnScroll -= OnScroll;

		// Leaving the window also clears FriendManager's invite list.
		FriendManager.instance.resetKakaoInviteList ();
	}

	private void makePageGroubListItem() {
		if(pageListItem == null) {
			// The template page is built once; later initUI calls reuse it.
			pageListItem = new GameObject("ListGroub").AddComponent<FriendInviteListGroub>();
			pageListItem.transform.parent = transform;

			Transform parentTrans = pageListItem.transform;
			Vector3 listPos = new Vector3(0, 120f, -1f);
			
			// 전체를 2 for문으로 처리하지 않고, 1 for문으로 처리하고 2차 for문에서 리스트를 세팅할 경우에
			// 미리 만든 리스트가 없을 경우 오차가 발생해 리스트를 전반적으로 다시 보정해줘야하는 경우가 발생한다.
			// 아니면 각 페이지(Groub)에서 미리 리스트 개수를 정해두고 만들어줄 수도 있다.
			for(int i = 0 ; i < maxLine ; i ++) {
				listPos.x = 0f;
				for(int j = 0 ; j < maxWidNum ; j++) {
					// Items land at x = 100, 200 … 500, and rows sit at y = 120, -20 and -160.
					listPos.x += 100f;
					
					GameObject prefab = Instantiate(basePrefab) as GameObject;	
					prefab.transform.parent = parentTrans;
					prefab.transform.localPosition = listPos;
					
					pageListItem.listItemList.Add(prefab.GetComponent<InviteFriendListItem>());

					prefab.SetActive(false);
				}
				listPos.y -= 140f;
			}
		}
	}

	// 등록된 카카오톡 친구 리스트 작성
	private void makeFriendList() {
		// Candidates are ordered in three groups: app friends who are not already friends, then
		// friends whose inviteTime is more than a month before TimeManager's Now, then the
		// remaining friends.
		List<KakaoFriends.Friend> friendList = KakaoFriends.Instance.appFriends;
		int i = 0;

		for(i = 0 ; i < friendList.Count ; ++i) {
			if( !FriendManager.instance.isKakaoFriend(friendList[i].userid) ) {
				inviteListItem.Add(friendList[i]);
			}
		}

		friendList = KakaoFriends.Instance.friends;
		List<KakaoFriends.Friend> noTouchFriendList = new List<KakaoFriends.Friend>();
		for(i = 0 ; i < friendList.Count ; ++i) {
			if(friendList[i].inviteTime.AddMonths(1) < TimeManager.instance.Now) {
				inviteListItem.Add(friendList[i]);
			} else {
				noTouchFriendList.Add(friendList[i]);
			}
		}

		for(i = 0 ; i < noTouchFriendList.Count ; ++i) {
			inviteListItem.Add(noTouchFriendList[i]);
		}

		// 15 items fit on a page. 0 or 15 items give 1 page, 30 items give 30 / 15 = 2, minus 1
		// for the exact fit, plus 1 = 2 pages, and 31 items give 2 + 1 = 3 pages.
		int pageNum = inviteListItem.Count / (maxLine * maxWidNum);

		// 리스트 개수가 0개 보다 큽니다. 그리고 riendList.Count % MAXLISTNUM) == 0 2가지 조건이 동시에 맞아졌을 경우 최소 값이 존재하지 않는 것이므로
		if(inviteListItem.Count > 0 && (inviteListItem.Count % (maxLine * maxWidNum)) == 0) {
			Debug.LogError("Min Page (widListCnt == 0 && lineNum == 0)");
			-- pageNum;
		}
		
		if(pageNum == 0) {
			m_maxPageNum = 1;
		} else {
			m_maxPageNum = pageNum + 1; // 표시될 페이지
		}
		
		maxVisiblePage = (m_maxPageNum > 3) ? 3 : m_maxPageNum;
		
		// Each page is 500 units wide plus 20 extra, so 3 pages give a content length of 1520.
		float listLength = groubPageWid * m_maxPageNum + 20f;
		m_scroll.ContentLength = listLength;
		
		// 리스트의 페이지 갯수 만큼 LIST 복사
		GameObject ob = null;
		for(i = 0 ; i < maxVisiblePage ; i ++) {
			// Clones are made from the template before the last pass, which places the template
			// itself. This leaves it as the final page rather than an extra copy.
			if(i + 1 == maxVisiblePage) {
				ob = pageListItem.gameObject;
			} else {
				ob = Instantiate(pageListItem.gameObject) as GameObject;
			}
			ob.SetActive (true);
			ob.transform.parent = listContainer;
			ob.transform.localPosition = new Vector3(i * groubPageWid, 0f, -0.1f);

			FriendInviteListGroub groub  = ob.GetComponent<FriendInviteListGroub>();
			// groubMove later finds each page by its pageNum.
			groub.UpdateListItem(i, inviteListItem);
			groub.setDelegate(refreshUI);
			pageList.Add(groub);
		}
	}


	private void OnScroll(tk2dUIScrollableArea scrollableArea) {
		// With fewer than three pages every page already exists, so nothing needs recycling.
		if(maxVisiblePage >= 3) { UpdateListGraphics(); }
	}
	
	private void UpdateListGraphics() {
		// Turns the 0-to-1 scroll value into a content offset, then into a page index. An offset
		// of 1200 gives floor(1200 / 500) = 2.
		m_nScrollOffset = m_scroll.Value * (m_scroll.ContentLength - m_scroll.VisibleAreaLength);
		m_nfirstVisibleIndex = Mathf.FloorToInt(m_nScrollOffset / groubPageWid);
		if(m_nfirstVisibleIndex >= 0 && m_nfirstVisibleIndex < m_maxPageNum &&
		   m_nVisibleItemIndex != m_nfirstVisibleIndex) {

			// Scrolling forward moves the old leftmost page to two past the new leftmost, so going
			// from 0 to 1 moves page 0 to slot 3. Scrolling back moves the page two past the old
			// leftmost to the new leftmost.
			if(m_nVisibleItemIndex < m_nfirstVisibleIndex) {
				groubMove(m_nVisibleItemIndex, m_nfirstVisibleIndex + 2);
			} else {
				groubMove(m_nVisibleItemIndex + 2, m_nfirstVisibleIndex);
			}
			m_nVisibleItemIndex = m_nfirstVisibleIndex;

		}
	}

	
	private void groubMove(int nowPage, int nextPage) {
		// 넘어가는 리스트를 탐색
		for(int i = 0 ; i < pageList.Count ; i++) {
			if(pageList[i].pageNum == nowPage) {
				// 해당 리스트의 위치를 아래로 보정
				groubListPos = pageList[i].transform.localPosition;
				// Only x changes; the page keeps its y and z.
				groubListPos.x = nextPage * groubPageWid;
				pageList[i].transform.localPosition = groubListPos;

				// 보정된 리스트를 업데이트
				pageList[i].UpdateListItem(nextPage,  inviteListItem);
				break;
			}
		}
	}
}
