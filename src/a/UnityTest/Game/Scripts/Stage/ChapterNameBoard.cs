/*
 * When opened, fades the board and label from black to white over one second while revealing the
 * name one character at a time over two seconds. After each visible character it spawns an arrow
 * effect at the right edge of the text. Start takes the label's current text as the name,
 * translated through TextData.StageNameText for the GALDAVIA locale, and setText replaces it.
 * set_Open resets the timers and clears the label, then Update drives both animations from the
 * shared runTime until each one finishes.
 */
using UnityEngine;

public class ChapterNameBoard : MonoBehaviour {

	public TextMesh text;
	public tk2dSprite boardImg;
	
	string nameText;
	float runTime, endColorTime = 1;
	bool bOpen = false;
	float rotateAngle, rotateAngleEnd = 30;
	float rotateRunTime;
	float typingRunTime, endTypingTime = 2;
	int typingCnt = 0;
	float clipTypingTime;
	string typingNameText;
	
	bool bColorAni = false;
	bool bTyping = false;
	
	void init_Open()
	{
		runTime = 0;
		bOpen = true;
		typingCnt = 0;
		
		bColorAni = true;
		bTyping = true;
		
		typingNameText = string.Empty;
		text.text = typingNameText;
		
		rotateRunTime = 0;
		rotateAngle = rotateAngleEnd;
		
		typingRunTime = 0;
		// This is the interval between reveal steps, split into Length + 1 slices of the two
		// seconds; for a 9-character name, 2 / 10 = 0.2 s per step. nameText must already be set
		// by Start or setText.
		clipTypingTime = endTypingTime / (nameText.Length + 1);
	}
	
	// Use this for initialization
	void Start () {
		nameText = text.text;
		
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA)
		{
			nameText = TextData.StageNameText[nameText];
			text.text = nameText;
		}
	}
	
	public void setText( string _name )
	{
		text.text = _name;
		nameText = text.text;
	}
	
	public void set_Color(Color _color)
	{
		boardImg.color = _color;
		
		text.color = _color;
	}
	
	public void set_Open()
	{
		init_Open();
	}
	
	// Update is called once per frame
	void Update () {
		if(bOpen)
		{
			runTime += Time.deltaTime;
			if(bColorAni) update_ColorChange();
			if(bTyping) update_Typing();
		}
	}
	
	void update_ColorChange()
	{
		// On the last frame runTime / endColorTime can exceed 1, but Color.Lerp clamps it, so the
		// colours end at exactly white.
		set_Color( Color.Lerp(Color.black, Color.white, runTime / endColorTime) );
		
		if(runTime >= endColorTime)
		{
			bColorAni = false;
		}
	}
	
	float PingPong (float aValue, float aMin, float aMax)
    {
        return Mathf.PingPong (aValue, aMax - aMin) + aMin;
    }
	
	void update_Shake()
	{
		rotateRunTime += Time.deltaTime;
		rotateAngle = Mathf.Lerp( rotateAngleEnd, 0, rotateRunTime / 3 );
		rotateAngle = PingPong (rotateRunTime * (40 + rotateAngle), -rotateAngle, rotateAngle);
		
		transform.localRotation = Quaternion.Euler( new Vector3(0,0,rotateAngle) );
	}
	
	void update_Typing()
	{
		typingRunTime += Time.deltaTime;
		if(typingRunTime >= clipTypingTime && typingCnt < nameText.Length)
		{
			typingCnt++;
			text.text = nameText.Substring(0, typingCnt);
			typingRunTime = 0;
			
			// A space is never revealed as a step of its own: the next character comes out in the
			// same frame, so spaces cost no interval and get no arrow.
			if(text.text[text.text.Length-1] == ' ' && typingCnt < nameText.Length)
			{
				typingCnt++;
				text.text = nameText.Substring(0, typingCnt);
				typingRunTime = 0;
			}
			
			// The last character can still be a space here only when the name ends with one.
			if(text.text[text.text.Length-1] != ' ')
			{
				GameObject obj = GameObject.Instantiate( Resources.Load("K_UI/Effect/Ready_arrow") ) as GameObject;
				obj.transform.parent = text.transform;
				
				Bounds textbound = text.renderer.bounds;
				// The arrow sits at the right edge of the rendered text bounds, at one unit lower
				// z than the label.
				obj.transform.position = new Vector3(textbound.max.x, text.transform.position.y, text.transform.position.z - 1);
			}
		}
		
		// Typing is stopped by the total runTime, not by typingCnt.
		if(runTime >= endTypingTime)
		{
			bTyping = false;
		}
	}
}
