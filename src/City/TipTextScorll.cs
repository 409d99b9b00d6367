/*
 * Scrolls a tip text left at 50 units per second and wraps it back to the right once it has moved
 * past its own width plus 40. SetText must run first to set the text and its wrap point.
 */
using UnityEngine;

public class TipTextScorll : MonoBehaviour {
	public      TextLabel        TextTip        =  null;
	private     Transform        TipTextTrans     = null;
	private     float            TextMoveMaxX   =  0;
	public      tk2dSlicedSprite sliceSprite    =  null;

	void Start () {
	
	}
	
	void Update () {

        if (TipTextTrans == null) return;

		UpdateCheckTipBox();
	}
	
	public void SetText(string _text)
	{
		if(TipTextTrans == null && TextTip != null)
		{
			TipTextTrans = TextTip.transform;
		}
		
		TextTip.text = _text;
		TextMoveMaxX = (TextTip.GetWidthSize() + 40) * -1;
	}
	
	public void UpdateCheckTipBox()
	{
		TipTextTrans.localPosition -= (new Vector3(50,0,0) * Time.deltaTime);
		
		if(TextMoveMaxX >= TipTextTrans.localPosition.x )
		{
			// The text restarts at the box width plus 40.
			TipTextTrans.localPosition = new Vector3(sliceSprite.dimensions.x + 40,0,0);	
		}
	}
}
