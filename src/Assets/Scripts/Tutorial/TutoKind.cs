// Tutorial step kinds (the "Kind" of a Tutorial_Json row) and the tutorial text end callback.
public enum TutoKind
{
	TALK_TUTO, TOUCH_BTN, TUTO_END, TUTO_STARTPOINT, TUTO_DELAY,
}

public delegate void TutoUIendDel();
