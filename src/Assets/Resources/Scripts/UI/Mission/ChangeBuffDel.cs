// Called by a HeroMissionListItem whose set buff the player picks (UIMissionList.set_ChangeBuffIdx).
public delegate void ChangeBuffDel(HeroMissionListItem item);
