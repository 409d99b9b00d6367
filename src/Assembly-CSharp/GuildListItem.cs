/*
 * Shows one guild row for the ranking, join and member tabs of the guild UI. setGuildData fills
 * the row and chooses which parts and buttons appear for the given tab. For the player's own guild
 * it also colours the background and keeps a login count. Update rewrites that count whenever
 * GuildManager's value changes. The join and leave buttons each ask for confirmation, and on "yes"
 * both call the same delegate given by the caller.
 */
using UnityEngine;

public class GuildListItem : MonoBehaviour {
	private GuildData m_pData;
	private GuildUITap m_type;
	private bool m_bPlayerGuild;
	
	public tk2dTextMesh listNumText;
	public tk2dSlicedSprite listBackSprite;
	Color myGuildBackColor = new Color(0.7f, 0.921f, 0.886f);
	
	public GameObject myGuildListItemObj; 
	
	public tk2dSprite guildMark;
	public tk2dSprite guildRound;
	
	
	public TextMesh guildNameTitle;
	public TextMesh guildNameText;
	
	public GameObject guildPointObj;
	public TextMesh guildTotlaPointTitle;
	public TextMesh guildTotalPointText;
	
	public GameObject guildMentObj;
	public TextLabel guildMentText;
	
	public GameObject lastWeekRankGameObj;
	public TextMesh lastWeekRankTitle;
	public TextMesh lastWeekRankText;
	
	
	public TextMesh guildMemberCountInfo;
	
	public tk2dUIItem btnGuildJoin;
	public tk2dUIItem btnGuildOut;
	
	public delegate void GuildLiteItemCommandDel(GuildData pData);
	private GuildLiteItemCommandDel m_Del;
	
	
	PartyUnitIconObj	unitIcon;
	
	
	void Start () {
		btnGuildJoin.OnClick += TouchGuildJoin;
		btnGuildOut.OnClick += TouchGuildOut;
	}
	
	public TextMesh GuildJoinCount;
	int JointCountSave;
	
	void Update (){
		// Polls every frame but only rewrites the text when the value has changed.
		if(m_bPlayerGuild && JointCountSave != GuildManager.instance.GudLoginCnt){
			JointCountSave = GuildManager.instance.GudLoginCnt;
			GuildJoinCount.text = string.Format(TextData.GuildText[43], JointCountSave);
		}
	}
	
	public void setGuildData(GuildUITap _type, int listNum, GuildData _data, GuildLiteItemCommandDel clickDel){
		m_pData = _data;
		m_type = _type;
		m_Del = clickDel;
		// Compared by reference, so the row only counts as the player's guild if it was given the
		// exact object GuildManager holds.
		m_bPlayerGuild = (m_pData == GuildManager.instance.userGuildData);
		
		// A list number of zero or less hides the number. It also keeps the own-guild marker
		// hidden further down.
		if(listNum <= 0){
			listNumText.gameObject.SetActive(false);
		}else{
			listNumText.text = listNum.ToString();
		}
		
		
		lastWeekRankGameObj.SetActive(m_type == GuildUITap.RankingUi);
		btnGuildJoin.gameObject.SetActive(m_type == GuildUITap.MakeJoinUi);
		myGuildListItemObj.SetActive(listNum > 0 && m_bPlayerGuild);
		
		btnGuildOut.gameObject.SetActive(m_type == GuildUITap.MakeJoinUi);
		btnGuildOut.gameObject.SetActive(m_type == GuildUITap.MemberUi);
		
		guildPointObj.SetActive(m_type != GuildUITap.MakeJoinUi);
		guildMentObj.SetActive(m_type == GuildUITap.MakeJoinUi);
		
		setGuildTitle(m_type != GuildUITap.MakeJoinUi);
		
		guildNameText.text = m_pData.GudNm;
		
		if(m_type == GuildUITap.MakeJoinUi){
			// The offset is added to the current position rather than set, so each call with this
			// tab moves the text another 60 units.
			guildMemberCountInfo.transform.localPosition += new Vector3(0, 60, 0);
		}
		
		if(m_type == GuildUITap.RankingUi){
			guildMemberCountInfo.text = string.Empty;
			
			// A last-week rank of zero shows a fixed text instead of the digit.
			if(_data.OldGudAPRk == 0){
				lastWeekRankText.text = TextData.GlovalText[61];
			}else{
				lastWeekRankText.text = _data.OldGudAPRk.ToString();
			}
		}else{
			// Shows the member count with the constant 50 as the second format value.
			guildMemberCountInfo.text = string.Format(TextData.GlovalText[0], m_pData.GudMemNum, 50);
		}
		
			guildTotalPointText.text = string.Format(TextData.BattleText[2], m_pData.GudPoint);
		
		guildMentText.text = m_pData.GudDec;
		
		
		
		// The mark sprite is only changed when the guild's mark name exists in the mark table.
		// Otherwise the sprite already on the object stays.
		if(!string.IsNullOrEmpty(m_pData.GudURL) && TableDataManager.instance.GuildMarkTableCheck.ContainsKey(m_pData.GudURL)){
			guildMark.SetSprite(m_pData.GudURL);
		}
		
		// The rank used for the border is last week's rank, not the current one.
		TableDataManager.instance.SetGuildMarkRound(guildRound, m_pData.OldGudAPRk);
		
		if(unitIcon != null){
			if (m_pData.LeaderData != null)
			{
				unitIcon.set_PartyUnit(m_pData.LeaderData.GUnit, null, 0);
			}
			
			unitIcon.set_TouchEnable(false);
		}
		
		if(m_bPlayerGuild){
			listBackSprite.color = myGuildBackColor;
			// Seeding the saved count here stops Update from rewriting the same text on the next
			// frame.
			JointCountSave = GuildManager.instance.GudLoginCnt;
			GuildJoinCount.text = string.Format(TextData.GuildText[43], JointCountSave);
		}
	}
	
	void setGuildTitle(bool bShowTitle){
		if(!bShowTitle){
			// Without a title, the name text moves into the title's place.
			guildNameText.transform.localPosition = guildNameTitle.transform.localPosition;
		}
		guildNameTitle.gameObject.SetActive(bShowTitle);
	}
	
	void TouchGuildJoin(){
		// A player who is already in a guild gets an alert and no confirmation dialog.
		if(GuildManager.instance.userGuildData != null){
			PopUpManager.instance.addAlertPopDialog(TextData.GuildText[23]);
			return;
		}
		
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(
		PopupType.Choise, null, string.Format(TextData.GuildText[25], m_pData.GudNm)
		,GuildJoinPopResult));
	}
	
	void GuildJoinPopResult(PopResult res, object o){
		if(res == PopResult.Yes){
			if(m_Del != null){
				// Join and leave both end in this same delegate, so the caller's delegate must
				// handle whichever action the current tab offers.
				m_Del(m_pData);
			}
		}
	}
	
	void TouchGuildOut(){
		PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(
		PopupType.Choise, TextData.GuildText[26], TextData.GuildText[27]
		,GuildOutPopResult));
	}
	
	void GuildOutPopResult(PopResult res, object o){
		if(res == PopResult.Yes){
			if(m_Del != null){
				m_Del(m_pData);
			}
		}
	}
}
