using UnityEngine;

public class ChapterLineObj : MonoBehaviour {

	public StageLineObj[] stageLineObj;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void set_Color(Color _color)
	{
		for(int i=0; i<stageLineObj.Length; i++)
		{
			stageLineObj[i].set_Color(_color);
		}
	}
	
	public void set_Open()
	{
		for(int i=0; i<stageLineObj.Length; i++)
		{
			stageLineObj[i].set_Open();
		}
	}
}
