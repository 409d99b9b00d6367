using UnityEngine;

/// <summary>
/// Copies the camera rotation every frame; CameraManager.instance must already exist.
/// </summary>
public class LookFaceCamera : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () 
    {
        //카메라의 회전값을 얻어온다
        transform.rotation = CameraManager.instance.mainCameraRot;
	}
}
