/*
 * Moves the selection marker to a map position and bobs moveObj up and down by moveLen units,
 * taking moveSpeed seconds each way.
 */
using UnityEngine;

public class StageSelectObj : MonoBehaviour {
	public tk2dSprite selectIcon;
	public GameObject moveObj;
	private float runTime = 0;
	private int dir = 1;
	private float moveLen = 50;
	private float moveSpeed = 1;
	private Vector3 movePos = Vector3.zero;

	void Start () {
	
	}

	public void set_Pos(Vector3 pos){
		// Only x and y are taken, so the marker keeps its own depth.
		transform.position = new Vector3 (pos.x, pos.y, transform.position.z);
	}

	void Update () {
		runTime += Time.deltaTime;
		if (dir == 1) {
			movePos.y = Mathf.Lerp (0, moveLen, runTime / moveSpeed);
			moveObj.transform.localPosition = movePos;
			if (runTime >= moveSpeed) {
				runTime = 0;
				dir = -1;
			}
		} else {
			movePos.y = moveLen - Mathf.Lerp (0, moveLen, runTime / moveSpeed);
			moveObj.transform.localPosition = movePos;
			if (runTime >= moveSpeed) {
				runTime = 0;
				dir = 1;
			}
		}
	}
}
