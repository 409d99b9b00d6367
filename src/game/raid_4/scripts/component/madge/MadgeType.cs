// Crowd-control kind of a Madge component (ComponentController).
public enum MadgeType
{
	None, Angry, Fear, Stun,
}
