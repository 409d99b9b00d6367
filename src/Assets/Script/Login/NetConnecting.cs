/*
 * Animates a connection spinner, turning rotateRot by -30 degrees about z each time more than 0.4
 * seconds have passed.
 */
using UnityEngine;

public class NetConnecting : MonoBehaviour {

	public Transform rotateRot;
	
	float rotateCount = 0;

	Vector3 connectRotatePos = new Vector3(0,0,-30);

	void Start () {
	
	}
	

	void Update () {
	
		rotateCount += Time.deltaTime;
		if(rotateCount > 0.4f)
		{
			rotateRot.Rotate(connectRotatePos);
			rotateCount = 0;
		}
	}
}
