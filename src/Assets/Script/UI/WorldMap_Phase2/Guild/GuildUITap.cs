// Guild screen tabs (GuildMainUI's m_subUI index; ManageUi is the separate manage window) and the member row click.
public enum GuildUITap
{
	MemberUi, RankingUi, GuildBattle, MakeJoinUi, ManageUi,
}

public delegate void guildListItemClickDel(GuildMemberListItem _item);
