// Set on a boss prefab: where the camera stands for the boss entrance, and whether the ground effect shows.
using UnityEngine;

public class BossCameraTrans : MonoBehaviour
{
	public Transform CameraTrans;
	public bool ShowGround;
}
