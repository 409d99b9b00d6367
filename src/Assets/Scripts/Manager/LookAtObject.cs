using UnityEngine;

public class LookAtObject : MonoBehaviour {

    public Transform Targetobject;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        if (Targetobject != null)
        {
            transform.LookAt(Targetobject);
        }
    }
}
