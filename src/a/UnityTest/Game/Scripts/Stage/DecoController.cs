/*
 * Forwards release, build, open and color calls to each DecoObj in its inspector-assigned array,
 * skipping empty slots.
 */
using UnityEngine;

public class DecoController : MonoBehaviour {

	public DecoObj[] decoObjArr;
	int arrIndex;
	public bool bMake = false;
	
	// Use this for initialization
	void Start () {
	}
	
	public void Release()
	{
		for(int i=0; i<decoObjArr.Length; i++)
		{
			if( decoObjArr[i] != null )
			{
				decoObjArr[i].Release();
			}
		}
	}
	
	public void make_Deco( bool bChapterOpen )
	{
		// arrIndex is a field and is reset here, so each call starts again from the first
		// decoration.
		arrIndex = 0;
		while(arrIndex < decoObjArr.Length)
		{
			if( decoObjArr[ arrIndex ] != null )
			{
				decoObjArr[ arrIndex ].make_DecoObj( bChapterOpen );
			}
			arrIndex++;
		}
	}
	
	public void set_Open()
	{
		for(int i=0; i<decoObjArr.Length; i++)
		{
			if( decoObjArr[i] != null )
			{
				decoObjArr[i].set_Open();
			}
		}
	}
	
	public void set_Color( Color _color )
	{
		for(int i=0; i<decoObjArr.Length; i++)
		{
			if( decoObjArr[i] != null )
			{
				decoObjArr[i].change_Color( _color );
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
