// Teleport move settings on a unit prefab: within this distance MoveComponent jumps instead of walking.
using UnityEngine;

public class TeleportMoveData : MonoBehaviour
{
	public float TeleportLenth;
	public float TeleportMinLenth;
	public float TeleportEndLen;
	public int nStartFrame;
	public int nEndFrame;
	public string runEffectName;
}
