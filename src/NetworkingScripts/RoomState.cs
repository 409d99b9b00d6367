// Chat lists of NetSockets (0 = channel, else guild) and the raid room state sent by the socket server.
public enum ChattingKind
{
	SecretTalk = 1,
}

public enum RoomState
{
	LOAD_WAIT, SECRET_ROOM, GAME_PLAY, GAME_END,
}
