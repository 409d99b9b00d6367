/*
 * Drives the mission screen: a scrolling list of mission rows for the total and date kinds, or
 * unit-set rows for DogamMissionUi, each shown as an in-progress or a completed view. BringIn
 * builds the bottom menu once, then Init asks the server for the current kind's list the first
 * time that kind is shown; ReceiveMissionList stores the reply in MissionManager and calls
 * ListCreate, and later visits rebuild straight from the stored data. Row objects are pooled per
 * kind, grown on demand and hidden rather than destroyed. Update scrolls the info ticker and, for
 * unit sets, prepares one visible row per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMissionList : UIBase {
	
	//==================================================================

	
	public static UIMissionList instance;

	/// <summary>
	/// Selected tab; GetIntKind maps it to 0..2 to index NetSendFlag and the server request.
	/// </summary>
	private MissionUIKind Kind;

	public tk2dSprite TitleSprite;
	//오브젝트 문구들
	public GameObject NoneSprite;

	//==========================================================
	//상점 스크롤 구조
	private List<MissionListItem>	MissionListObj = new List<MissionListItem>();
	private List<MissionData> ListData;
	/// <summary>
	/// Number of row slots laid out, counting the date banner, and it drives NoneSprite and the
	/// scroll length.
	/// </summary>
	private int	ListCount;
	public GameObject MissionPrefab;
	public Transform ListParent;
	public GameObject DateBannerPrefab;

	public GameObject PratySetPrefab;
	public tk2dUIScrollableArea ScrollArea;
	public GameObject BottomMenuPrefab;
	public Transform BottomUiParent;
	private MissionUiBottom BottomUi;
	
	/// <summary>
	/// Unit-set rows pooled by table position: element i shows unit set table entry i + 1.
	/// </summary>
	private List<HeroMissionListItem> PartyListObj = new List<HeroMissionListItem>();

	public GameObject SuccessMenuMoveObj;
	public tk2dUIItem[] SuccessTouch;

	/// <summary>
	/// False shows the in-progress view, true the completed view; toggled only through
	/// SetMissionIngSuccess.
	/// </summary>
	private bool SuccessMenu = false;

	/// <summary>
	/// Unit-set count from the last build, so SetUnitListCreate can restore the divider it hid on
	/// that build's last row.
	/// </summary>
	private int MaxList = 0;

	//정보창
	public TextLabel InfoText;
	/// <summary>
	/// Ticker width plus a 40-unit margin; Update wraps the text once x falls below its negative.
	/// </summary>
	private float InfoTextSize = 0f;
	private Transform TextTrans;


	public tk2dSlicedSprite ScrollBar;

	public TextMesh sucessText;
	public TextMesh ingText;

	private GameObject BannerObj;
	/// <summary>
	/// One flag per GetIntKind value, set only when a list reply succeeds, so a failed request is
	/// retried on the next Init.
	/// </summary>
	private bool[] NetSendFlag = new bool[3];


	/// <summary>
	/// Unit-set row whose buff button was last selected; set_ChangeBuffIdx resets it when another
	/// row is chosen.
	/// </summary>
	private HeroMissionListItem preSet;

	/// <summary>
	/// Next unit-set row that CreateCheckUpdate will prepare; reset to 0 on every unit-set build.
	/// </summary>
	private int UpdateIndex;

	// Use this for initialization
	void Start () {
		SuccessTouch[0].OnClick += TouchMissionIng;
		SuccessTouch[1].OnClick += TouchMissionSuccess;

		ScrollArea.OnScroll += SetScrollbark;

		sucessText.text = TextData.MissionText [12];
		ingText.text = TextData.MissionText [11];
	}
	
	// Update is called once per frame
	void Update () {
		// Ticker moves left 50 units per second; for a 300-wide text (InfoTextSize 340) it travels
		// from x 230 to below -340, about 11.4 seconds, before restarting.
		TextTrans.localPosition -= new Vector3(50f,0f,0f) * Time.deltaTime;

		if (TextTrans.localPosition.x < -InfoTextSize) {
			TextTrans.localPosition = new Vector3(230f,0f,0f);
		}

		CreateCheckUpdate ();

		if(Input.GetKeyDown(KeyCode.R)) {
		   	instance.SetSelectIndex(MissionUIKind.DateMissionUi);
		}
	}

	/// <summary>
	/// Sizes and places the scroll bar over a 738-unit view. With ContentLength 1476 the bar length
	/// is 738 / 1476 * 738 = 369, its top sits at 184.5 at Value 0 and moves to -184.5 at Value 1;
	/// content shorter than the view gives a full-length bar at 0.
	/// </summary>
	void SetScrollbark( tk2dUIScrollableArea scrollableArea)
	{
		float scrollLength = 738f;

		float barValue = ScrollArea.ContentLength - scrollLength;
		if (barValue < 0f){
			barValue = 0f;
		}

		barValue = scrollLength / (barValue + scrollLength) * scrollLength;
		
		ScrollBar.dimensions = new Vector2 (30f, barValue * 2f);
		
		float zeroValue = (scrollLength / 2f) - (barValue / 2f);
		float control = (scrollLength-barValue) *ScrollArea.Value;
		
		ScrollBar.transform.localPosition = new Vector3 (0f, zeroValue - control,-0.1f);
	}

	public override void BringIn()
	{
		base.BringIn ();

		UIManager.instance.hide_BotBtn (true);
		UIManager.instance.SetTopUserKind (TopUIType.Cash_Gold);

		MissionManager.instance.CheckMissionSuccess();

		// Must run before Init, which calls BottomUi.SetSelect and ResetMissionCnt.
		BottomMenuCreate ();
		Init ();
		SetInfoText (Kind);
		
		instance = this;
	}

	//초기화
	public void Init()
	{

		int _kind = GetIntKind ();

		// The list is built asynchronously in the reply callback; _kind is captured so the reply
		// marks the kind that was requested.
		if (! NetSendFlag [_kind]) {
			NetManager.instance.SendMissionList (_kind, (_d) => ReceiveMissionList (_kind, _d));

		} else {

			ListCreate ();
		}
		
		
		BottomUi.SetSelect ((int)Kind);

		ResetMissionCnt ();

		MissionManager.instance.CheckMissionSuccess();
		
	}

	public MissionUIKind GetKind()
	{
		return Kind;
	}

	public void ResetMissionCnt()
	{
		BottomUi.ResetMissionCnt ();
	}


	//사라질때
	public override void Dismiss()
	{
		base.Dismiss ();
		UIManager.instance.SetTopUserKind (TopUIType.Default);
		UIManager.instance.hide_BotBtn (false);
	}

	//뒤로가기 키가 들어왔을때 강제 종료
	public override void backPopUp()
	{
		base.backPopUp ();
		// Only the back path clears the static instance; Dismiss leaves it set.
		instance = null;
		UIManager.instance.SetTopUserKind (TopUIType.Default);
		UIManager.instance.hide_BotBtn (false);
	}

	//===========================================================

	void SetMissionIngSuccess( bool _success)
	{
		SuccessMenu = _success;
		// Slides the tab highlight to x 41 for completed or -45 for in-progress over 0.3 seconds,
		// then rebuilds.
		Vector3 _vec = new Vector3 ( SuccessMenu ? 41f : -45f ,1.5f, -0.1f);

		TransAni.position (SuccessMenuMoveObj).set (_vec, 0.3f);

		ListCreate ();
	}

	public void SetSelectIndex(MissionUIKind _kind)
	{
		//OBJ 타입으로..
		TitleSprite.SetSprite (string.Format("Mission_Text_0{0}",(int)_kind + 1));

		SetInfoText (_kind);

		// Shows one pool and hides the other before Kind changes; Init then fills the new kind.
		bool _objs = (_kind == MissionUIKind.DogamMissionUi);
		for (int i = 0; i < PartyListObj.Count; i ++) {
			PartyListObj[i].gameObject.SetActive (_objs);
		}

		for (int i = 0; i < MissionListObj.Count; i ++) {
			MissionListObj[i].gameObject.SetActive (!_objs);
		}

	
		Kind = _kind;
		Init ();
	}

	void SetInfoText(MissionUIKind _kind)
	{
		if (TextTrans == null)TextTrans = InfoText.transform;

		// Ticker strings for the kinds start at MissionText index 7.
		InfoText.text = TextData.MissionText [7 + (int)_kind];

		InfoTextSize = InfoText.GetWidthSize () + 40f;

		TextTrans.localPosition = new Vector3(230f,0f,0f);
	}

	//새로운 메뉴를 그린다~
	void ListCreate()
	{
		if (Kind == MissionUIKind.DogamMissionUi) {
			SetUnitListCreate();

		} else {
			MissionListCreate();
		}

		// The empty notice appears only in the in-progress view when no slot was laid out.
		NoneSprite.SetActive (!SuccessMenu && !(ListCount > 0));
	}

	void MissionListCreate()
	{
		ListData = GetMissionData ();

		// The pool only grows; rows beyond the current data are hidden below.
		for (int i = MissionListObj.Count; i < ListData.Count; i ++) {

			MissionListObj.Add(CreateObject());
		}


		ListCount = 0;

		// In the Japanese locale the date tab reserves slot 0 for the banner, so rows start at
		// slot 1: y = -140 * slot + 292 gives 292 for slot 0 and 152 for slot 1.
		if (GameData.LocaleCode == LOCALCODE.JPN) {
			if ((int)Kind == (int)MissionUIKind.DateMissionUi) {
				DateMissionBannerAdd();
				ListCount ++;
			}
			if (BannerObj != null) BannerObj.SetActive(Kind == MissionUIKind.DateMissionUi);
		}

		int _value = ListData.Count;
		for (int i = 0; i < MissionListObj.Count; i++) {

			MissionListItem _item = MissionListObj[i];

			if (i < _value) {


				_item.SetData(ListData[i], SuccessMenu);

				_item.transform.localPosition = new Vector3(11f, -140f * ListCount + 292f, 0f);
				ListCount ++;
			}
			_item.gameObject.SetActive(i < _value);
		}

		// 140 units per slot plus 60 of padding.
		ScrollArea.ContentLength = 140f * ListCount + 60;
		SetScrollbark (null);

	}


	void DateMissionBannerAdd()
	{
		// The banner is created once, at the slot free at that time, and afterwards only shown or
		// hidden.
		if (BannerObj == null) { 
			BannerObj = Instantiate (DateBannerPrefab) as GameObject;
			Transform _trans = BannerObj.transform;
			_trans.parent = ListParent;
			_trans.localPosition = new Vector3(11f, -140f * ListCount + 292f, 0f);
		}

	}

	MissionListItem CreateObject()
	{
		GameObject _obj = Instantiate (MissionPrefab) as GameObject;
		Transform _trans = _obj.transform;
		_trans.parent = ListParent;

		_trans.localScale = Vector3.one;

		return _obj.GetComponent<MissionListItem>();
	}

	public List<MissionData> GetMissionData()
	{
		List<MissionData> _list = new List<MissionData> ();

		// Date missions in progress list achieved-but-unclaimed ones first, then unachieved
		// unclaimed ones, leaving out the all-clear and PvP types below player level 10; the
		// completed view lists every claimed one.
		if( (int)Kind == (int)MissionUIKind.DateMissionUi)
		{
			Dictionary<int, MissionData> _dateData = MissionManager.instance.DateMissionList;

			if( !SuccessMenu) //제스처 달성
			{
				foreach ( KeyValuePair<int, MissionData> KVP in _dateData ) {
				
					MissionData _data = KVP.Value;
				
					if (! _data.ReceiveItemFlag 
					    && _data.SuccessCheck) {
						_list.Add (_data);
					}
				}

				foreach ( KeyValuePair<int, MissionData> KVP in _dateData ) {
				
					MissionData _data = KVP.Value;
				
					if( UserMain.instance.playerLv < 10 && (_data.datemissionType == DateMissionType.DateMission_AllClear || _data.datemissionType == DateMissionType.Pvp_Play))
						continue;

					if (! _data.ReceiveItemFlag 
					    && !_data.SuccessCheck) {
						_list.Add (_data);
					}
				}
			}
			else
			{ 
				foreach ( KeyValuePair<int, MissionData> KVP in _dateData ) {
				
					MissionData _data = KVP.Value;
				
					if(_data.ReceiveItemFlag == SuccessMenu) {
						_list.Add (_data);
					}
				}
			}
		}
		else
		{
			// Total missions show at most one entry per missionType, so each type's integer value
			// must be below 30. An achieved-unclaimed entry wins its type; the second pass fills
			// the remaining types with the first unachieved entry in dictionary order.
			bool[] _totalMissionCnt = new bool[30];
			Dictionary<int, MissionData> _totalData = MissionManager.instance.TotalMission;

			if(! SuccessMenu) //제스처 달성
			{

				foreach ( KeyValuePair<int, MissionData> KVP in _totalData ) {

					MissionData _data = KVP.Value;

					if(_data.SuccessCheck && !_data.ReceiveItemFlag)
					{
						MissionType _mType =_data.missionType;
						if(! _totalMissionCnt[(int)_mType])
						{
							_totalMissionCnt[(int)_mType] = true;
							_list.Add(KVP.Value);
						}
					}
				}

				foreach ( KeyValuePair<int, MissionData> KVP in _totalData ) {

					MissionData _data = KVP.Value;

					if(!_data.SuccessCheck)
					{
						MissionType _mType =_data.missionType;
						if(! _totalMissionCnt[(int)_mType])
						{
							_totalMissionCnt[(int)_mType] = true;
							_list.Add(KVP.Value);
						}
					}
				}
			}
			else
			{
				// The completed view lists every achieved and claimed mission, with no per-type
				// limit.
				foreach ( KeyValuePair<int, MissionData> KVP in _totalData ) {

					MissionData _data = KVP.Value;

					if(_data.SuccessCheck && _data.ReceiveItemFlag) {
						_list.Add (KVP.Value);
					}
				}
			}
		}

		return _list;
	}


	//=================================================================
	//도감 클릭시

	public void set_ChangeBuffIdx(HeroMissionListItem _item)
	{
		// Callback handed to each unit-set row: the previously chosen row gets set_DogamBuffBtn
		// before the new one is remembered.
		if(preSet != null)
		{
			preSet.set_DogamBuffBtn();
		}

		preSet = _item;
	}

	void SetUnitListCreate()
	{
		if (BannerObj != null)BannerObj.SetActive (false);

		// Undoes the divider hiding done at the end of the previous build, since the last row may
		// change.
		if (MaxList != 0) {
			PartyListObj[MaxList - 1].LineImage.SetActive(true);
		}
		
		MaxList = TableDataManager.instance.GetUnitSetTableMax ();



		for (int i = PartyListObj.Count; i < MaxList ; i ++) 
		{
			GameObject _obj = Instantiate (PratySetPrefab) as GameObject;
			Transform _trans = _obj.transform;
			HeroMissionListItem _hItem = _obj.GetComponent<HeroMissionListItem>(); 

			_trans.parent = ListParent;
			_trans.localScale = Vector3.one;
		
			PartyListObj.Add(_hItem);
		}


		int _count = 0;



		// Rows are placed in up to three passes, each stacked at y = -410 * count + 344: claimable
		// sets first (in-progress view only), then other achieved sets, then unachieved ones. In
		// the completed view only achieved and claimed sets stay visible.
		if( !SuccessMenu) //제스처 달성
		{
			for(int i = 0; i < MaxList; i ++)
			{
			
				UnitSetTable _setTable = TableDataManager.instance.getUnitSetTable (i + 1);
				bool _state = _setTable.MissionSuccessCheck () && !_setTable.ReceiveFlag;

				if( _state)
				{
					PartyListObj[i].SetUnitTableData(_setTable, set_ChangeBuffIdx);
					float _posY = _count * -410f + 344f;
					PartyListObj[i].transform.localPosition = new Vector3( 308f , _posY ,0f );
					
					_count ++;
					PartyListObj[i].gameObject.SetActive(true);
				}
			}
			
		}

		for(int i = 0; i < MaxList; i ++)
		{
			UnitSetTable _setTable = TableDataManager.instance.getUnitSetTable (i + 1);
			bool _state = false;

			if( !SuccessMenu) //제스처 달성
			{
				_state = _setTable.MissionSuccessCheck () && !_setTable.ReceiveFlag;
			}
					
			if(!_state)
			{
				bool _stateS = true;

				if(SuccessMenu)
				{
					_stateS = _setTable.MissionSuccessCheck () && _setTable.ReceiveFlag;
				}

				if( _setTable.MissionSuccessCheck ())
				{
					PartyListObj[i].SetUnitTableData(_setTable, set_ChangeBuffIdx);
						
					if (_stateS) {
						float _posY = _count * -410f + 344f;
						PartyListObj[i].transform.localPosition = new Vector3 (308f, _posY, 0f);
						_count ++;
					}

					PartyListObj[i].gameObject.SetActive(_stateS);
				}
			
			}
		}

		for(int i = 0; i < MaxList; i ++)
		{
			
			UnitSetTable _setTable = TableDataManager.instance.getUnitSetTable (i + 1);
			bool _state = false;
			if( !SuccessMenu) //제스처 달성
			{
				_state = _setTable.MissionSuccessCheck () && !_setTable.ReceiveFlag;
			}

			if(!_state)
			{
				bool _stateS = true;
				
				if(SuccessMenu)
				{
					_stateS = _setTable.MissionSuccessCheck () && _setTable.ReceiveFlag;
				}

				// Unachieved sets; in the completed view _stateS is false here, so they are
				// hidden.
				if(!_setTable.MissionSuccessCheck ())
				{
					PartyListObj[i].SetUnitTableData(_setTable, set_ChangeBuffIdx);

					if (_stateS) {
						float _posY = _count * -410f + 344f;
						PartyListObj[i].transform.localPosition = new Vector3 (308f, _posY, 0f);
						_count ++;
					}
				
					PartyListObj[i].gameObject.SetActive(_stateS);
				}
			

			}
		}

		// Hides the divider under the last pooled row; this needs MaxList above 0.
		PartyListObj [MaxList - 1].LineImage.SetActive (false);


		ScrollArea.Value = 0f;
		// 410 units per placed row plus 20; the scroll goes back to the top and row preparation
		// restarts from row 0.
		ScrollArea.ContentLength = _count * (410) + 20;
		ListCount = _count;
		UpdateIndex = 0;

		SetScrollbark (null);

		return;
	}

	/// <summary>
	/// Spreads UnitSetListCreate over frames, one pooled row per call, skipping hidden rows.
	/// </summary>
	void CreateCheckUpdate()
	{
		if (Kind != MissionUIKind.DogamMissionUi)
			return;

		if (UpdateIndex >= PartyListObj.Count)
			return;

		if (PartyListObj.Count == 0)
			return;

		if (PartyListObj [UpdateIndex].gameObject.activeSelf)
			PartyListObj [UpdateIndex].UnitSetListCreate ();

		UpdateIndex ++;
	}

	void BottomMenuCreate()
	{
		// Created once and kept for later BringIn calls.
		if (BottomUi == null) {
			GameObject _obj = Instantiate( BottomMenuPrefab ) as GameObject;
			BottomUi = _obj.GetComponent<MissionUiBottom>();

			Transform _trans = _obj.transform;

			_trans.parent = BottomUiParent;
			_trans.localScale = Vector3.one;
			_trans.localPosition = new Vector3(0f,0f,-110f);		
		}
	}


	void TouchMissionIng()
	{
		// Taps on the tab already showing do nothing, which avoids an extra rebuild.
		if (!SuccessMenu)
			return;

		SetMissionIngSuccess(!SuccessMenu);
	}

	void TouchMissionSuccess()
	{
		if (SuccessMenu)
			return;

		SetMissionIngSuccess(!SuccessMenu);
	}

	int GetIntKind()
	{
		if (Kind == MissionUIKind.TotalMissionUi) {
			return 0;
		} else if (Kind == MissionUIKind.DateMissionUi) {
			return 1;
		} else {
			return 2;
		}
	}

	void ReceiveMissionList(int _kind, Dictionary<string, object> _data)
	{
		int result = 0;
		JsonDecode.Decode (ref result, "ResultCode", _data);
		
		// ResultCode 0 is success; otherwise an alert formats PopUpText[14] with the request name
		// and the code, and no list is built.
		if (result == 0) {

			NetSendFlag[_kind] = true;
			MissionManager.instance.SettingMissionAllData(_kind, _data);
			ListCreate ();

		} else {
			PopUpManager.instance.addNetworkAlertPopDialog(string.Format(TextData.PopUpText[14], NetRequest.GetMsnLst, result));
		}
	}
}
