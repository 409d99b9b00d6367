using UnityEngine;

public class GuildRankingWindow : GuildSubUI
{
	// 확인일 텍스트
	public TextMesh GuildUITopInfoText;
	
	public GameObject listPrefabObj;
	
	public tk2dUIScrollableArea rankList;
	public Transform listTrans;
	public Transform myGuildTrans;
	
	public tk2dUIItem btn_GuildRankInfo;
	// 확인일 텍스트를 초기화 시점 참조해서 한번만 매기..... 서버에서 리스트 정보가 확인처리후 따로 안 옴....
	bool InitFlag = false;
	GuildListItem m_pUserGuildListItem;
	Vector3 botMyGuildListPos = new Vector3(0f, -16f , 0f);

	public TextMesh ResetInfoText;


	// Use this for initialization
	void Start () 
	{
		btn_GuildRankInfo.OnClick += TouchGuildRankInfo;
		
		ResetInfoText.text = TextData.GuildText[47];
	}

	public override void initUI()
	{
		makeMyGuildList();
		if(!InitFlag)
		{
			InitFlag = true;			
			makeGuildRankingList();
		}
		refreshUI();
	}

	/// <summary>
	/// Refreshs the user info.
	/// </summary>
	public override void refreshUI()
	{
		GuildUITopInfoText.text = string.Format(TextData.GuildText[46], TextData.TimeLeftString(GuildManager.instance.RwdTm));
	}

	/// <summary>
	/// 길드 리스트 아이템 생성.
	/// </summary>
	/// <param name="parentsTrans">Parents transition.</param>
	/// <param name="pos">Position.</param>
	GuildListItem makeGuildList(Transform parentsTrans, Vector3 pos)
	{
		GameObject go = Instantiate(listPrefabObj) as GameObject;
        go.transform.parent = parentsTrans;
        go.transform.localPosition = pos;
        return go.GetComponent<GuildListItem>();
	}

	void makeMyGuildList()
	{
		GuildData _data = GuildManager.instance.userGuildData;
		if(m_pUserGuildListItem == null)
			m_pUserGuildListItem = makeGuildList(myGuildTrans, botMyGuildListPos);

		m_pUserGuildListItem.gameObject.SetActive(_data != null);

		if(_data != null)
			m_pUserGuildListItem.setGuildData(GuildUITap.RankingUi, _data.GudAPRk, _data, null);
	}

	/// <summary>
	/// Guilds the ranking list.
	/// 길드 랭킹리스트를 생성
	/// 최대 50개까지 생성
	/// </summary>
	void makeGuildRankingList()
	{		
		int count = GuildManager.instance.GuildRankingList.Count;
		if (count >= 50)
			count = 50;

		for (int i = 0; i < count; ++i)
		{
			GuildListItem itemControl = makeGuildList(listTrans,new Vector3(320, -(155*i)+200, 0));
			itemControl.setGuildData(GuildUITap.RankingUi, i+1, GuildManager.instance.GuildRankingList[i], null);
		}
		rankList.ContentLength = count * (90 + 65);
	}
	void TouchGuildRankInfo()
	{
		GuildRankInfoPopControl.LoadTextFile = "GuildRankInfo_"; 
        UIManager.instance.addUIMenu(UI_InfoType.GuildRankInfoPopup,SoundIndex.menu_button_1);
    }
}
