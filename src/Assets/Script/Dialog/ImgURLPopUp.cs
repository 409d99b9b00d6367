/*
 * Shows a bonus image downloaded from the URL in the popup text; OK closes it, and a null URL
 * closes it at once.
 */
using UnityEngine;

public class ImgURLPopUp : PopupControl
{
    //보너스 캐쉬 팝업
    public tk2dUIItem OkButton;
    public tk2dSpriteFromTexture urlImg;
    private string eventImgUrl;
    private WWW www;

    private void Start()
    {
        OkButton.OnClick += OkButtonUI;

        eventImgUrl = m_popupData.text;

        if (eventImgUrl == null)
        {
            Debug.LogError("Event Img URL is Null");
            OkButtonUI();
        }
        else
        {
            www = new WWW(eventImgUrl);
        }
    }

    private void closeWWW()
    {
        www.Dispose();
        www = null;
    }

    private void OkButtonUI()
    {
        TouchOkButton();
    }

    private void Update()
    {
        // Polled every frame: success builds the sprite, an error shows an alert, and both paths
        // dispose the request so polling ends.
        if (www != null)
        {
            if (www.isDone && www.error == null)
            {
                urlImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), www.texture, tk2dBaseSprite.Anchor.MiddleCenter, transform);
                closeWWW();
            }
            else if (www.error != null)
            {
                PopUpManager.instance.addAlertPopDialog(www.error);
                closeWWW();
            }
        }
    }
}
