/*
 * Copies the camera manager's main camera rotation onto rotateTr every frame, keeping it aligned
 * with the camera.
 */
using UnityEngine;

public class MainCameraRot : MonoBehaviour {

	public Transform rotateTr;

	void Start () {
	
	}
	
	void Update () {
		rotateTr.rotation = CameraManager.instance.mainCameraRot;
	}
}
