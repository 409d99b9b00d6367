// Named indices into TextData.TitleText and TextData.FriendText.
public enum TextValue { EventTitle = 10, FriendCallBackFromNo = 11 }

public enum FriendTextValue { viewFriendUnitTitle = 70, viewFriendUnitText = 71 }
