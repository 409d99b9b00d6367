// PelvoNo sign-in: plug-in commands, login state and result callbacks.
public enum PelvoNoAction
{
	Login, Binding, Announcement, Activity, Feedback,
}

public enum LogInState
{
	None, LogIn,
}

public delegate void PelvoNoResultDel(bool _bSuccess, string _param);
public delegate void PelvoNoDelegateComplete(bool _bSuccess, string _result);
