// The skill's motion data on a unit prefab, with the skill camera's focus (read by SkillComponent and FollowTrackingCamera).
public class SkillAttackData : AttackData
{
	public float cameraFocusY;
	public float cameraFocusZ;
	public float cameraBackSpeed;
	public float cameraBackTime;
}
