/*
 * Shows only the capsule object at the given index, hides the rest, and then plays the shared
 * animation clip.
 */
using UnityEngine;

public class BBobEffect : MonoBehaviour {

    public Animation ani;
    public GameObject[] capsuleObj;

	void Start () {	
	}
	
	void Update () {	
	}

    public void set_Effect(int activeNum)
    {
        for(int i =0; i<capsuleObj.Length;i++)
        {
            capsuleObj[i].gameObject.SetActive(i == activeNum);
        }
        ani.Play("Take 001");

    }
}
