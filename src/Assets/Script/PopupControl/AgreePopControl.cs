/*
 * Agreement popup that loads locale-specific service and privacy texts and sizes their scroll
 * areas. It closes itself through TouchOkButton as soon as both checkboxes are ticked.
 */
using UnityEngine;

public class AgreePopControl : PopupControl
{
    public TextLabel SeviceText;
    public TextLabel PrivacyText;
	public TextLabel PrivacyText2;
	public tk2dUIItem SeviceCheckBox;
    public tk2dUIItem PrivacyCheckBox;
	public GameObject SeviceAgree;
	public GameObject PrivacyAgree; 
	public tk2dUIScrollableArea scrollListSevice;
	public tk2dUIScrollableArea scrollListPrivacy;

	bool serviceOn = false;
	bool privacyOn = false;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);
        SeviceText.text = ResourceManager.instance.LoadLocalText("Agree_" + GameData.LocaleCode);
        PrivacyText.text = ResourceManager.instance.LoadLocalText("PrivacyAgree1_" + GameData.LocaleCode);
        PrivacyText2.text = ResourceManager.instance.LoadLocalText("PrivacyAgree2_" + GameData.LocaleCode);

        // The extra 20 leaves space below the service text.
        float contentsH = SeviceText.GetHeightSize() + 20;
		scrollListSevice.ContentLength = contentsH;

		contentsH = PrivacyText.GetHeightSize();
		// Moving the second privacy text down by the first one's height places it directly
		// beneath, so the scroll length is the two heights added.
		PrivacyText2.transform.localPosition = PrivacyText2.transform.localPosition -new Vector3(0,contentsH,0);
		contentsH += PrivacyText2.GetHeightSize();
		scrollListPrivacy.ContentLength = contentsH;


		SeviceCheckBox.OnClick += TouchServiceButton;
        PrivacyCheckBox.OnClick += TouchPrivacyButton;

		// Both flags start false, so these calls only sync the tick marks and cannot trigger the
		// automatic OK.
		setServiceBtn (serviceOn);
		setPrivacyBtn (privacyOn);
	}

	void checkAgreeState(){
		// Unticking either box is allowed; acceptance needs both ticked at the same time.
		if (serviceOn && privacyOn){
			TouchOkButton();
		}
	}

	void setServiceBtn(bool bOn){
		SeviceAgree.SetActive (bOn);
		checkAgreeState ();
		}

    void TouchServiceButton()
    {
		serviceOn = !serviceOn;
		setServiceBtn (serviceOn);
    }

	void setPrivacyBtn(bool bOn){
		PrivacyAgree.SetActive (bOn);
		checkAgreeState ();
		}

    void TouchPrivacyButton()
    {
		privacyOn = !privacyOn;
		setPrivacyBtn (privacyOn);
    }

}
