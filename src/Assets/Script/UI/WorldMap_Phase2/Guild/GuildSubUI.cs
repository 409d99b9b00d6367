using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 길드탭
/// 길드탭에서 표시되는 UI의 정보 표시 클래스
/// 길드 List, 길드랭킹 List
/// 
/// 메뉴가 바뀔때 UI초기화 시키기.
/// </summary>
public class GuildSubUI : MonoBehaviour
{
	protected GuildMainUI m_GuildMainUI;
	
	public void setGuildMainUI(GuildMainUI pMain)
	{
		m_GuildMainUI = pMain;
	}

	/// <summary>
	/// 서브 윈도우의 UI 타입
	/// </summary>
	protected GuildUITap m_subType;
	public GuildUITap subType
	{
		set { m_subType = value; }
		get { return m_subType; }
	}
	
	/// <summary>
	/// UI 초기화 여부
	/// </summary>
	protected bool m_bInit;
	
	/// <summary>
	/// UI 초기화
	/// </summary>
	public virtual void initUI()
	{
		m_bInit = true;
	}
	
	/// <summary>
	/// 다시 UI를 활성화 시킴. UI 가 이미 생성된 상태이므로 새로 초기화는 하지 않는다.
	/// </summary>
	public virtual void BringIn()
	{
		if(m_bInit == false)
			initUI();
	}
	
	/// <summary>
	/// 화면에 표시되는 정보 갱신
	/// </summary>
	public virtual void refreshUI()
	{
		
	}

	protected GuildManager m_guildMain;
	protected GuildManager guildMain
	{
		get
		{
			if(m_guildMain == null) m_guildMain = GuildManager.instance;
			return m_guildMain;
		}
	}
}
