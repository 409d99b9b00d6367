/*
 * Shows an event banner and opens its link when tapped. set_Data starts a WWW download unless the
 * URL is null or "0". Update polls that request until it fails or finishes, builds the sprite, and
 * then disposes of it. The touch handling uses the same arm-on-down, fire-on-release pattern
 * driven by touchDel.
 */
using UnityEngine;

public class EventListItem : MonoBehaviour 
{



	public tk2dSpriteFromTexture dungeonImg;
	public tk2dUIItem itemBtn;
	

	private WWW www;
	private string imgUrl;
	private string linkUrl;
	
	private TouchEventListItemDel touchDel;
	private Texture2D tex;
	
	
	private bool m_bTouch;
	
	public void set_Data(string _imgURL , string _linkURL, TouchEventListItemDel _del)
	{
		imgUrl = _imgURL;
		linkUrl = _linkURL;
		
		touchDel = _del;
		
		
		if(imgUrl != null && imgUrl.Equals("0") == false)
		{
			Debug.Log ("imgUrl == "+imgUrl);
			
			www = new WWW(imgUrl);

		}else if(imgUrl != null)
		{
			Debug.Log ("err imgUrl == "+imgUrl);
			
		}else
		{
			Debug.Log ("err imgUrl NULL");
		}
	}
	
	
	void Start () 
	{
		
		itemBtn.OnDown += TouchDown;
		itemBtn.OnRelease += TouchRelease;
	}
	
	void Update()
	{
		

		if(www != null)
		{
			// The error is checked before isDone, so a failed request is disposed without building
			// a sprite.
			if(www.error != null)
			{

				Debug.LogError("www Error:"+www.error + "  url:"+www.url);
				disPoseConnect();

			}
			else if(www.isDone)
			{

				tex = www.texture;
				dungeonImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(),tex,tk2dBaseSprite.Anchor.MiddleCenter,transform);

				disPoseConnect();
			}

		}
	}

	void disPoseConnect()
	{


		www.Dispose();
		// Nulling www stops Update from polling again.
		www = null;
	}
	

	
	void TouchDown()
	{
		
		if(touchDel != null)
		{
			m_bTouch = true;
			
			touchDel(this);
		}
		
	}
	
	public void TouchCancel()
	{
		if(m_bTouch)
		{
			m_bTouch = false;
		}
	}
	
	void TouchRelease()
	{

		Debug.Log ("m_bTouch:" + m_bTouch);

		if(m_bTouch)
		{
			EventItemClick();
		}
		
	}
	
	void EventItemClick()
	{
		// A null or empty link makes the tap do nothing.
		if(linkUrl != null && linkUrl != string.Empty)
		{
			
			Debug.Log ("EventItemClick:" +linkUrl );
			
			Application.OpenURL(linkUrl);
			
		}

		
	}
	
	
}
