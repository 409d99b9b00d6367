/*
 * One selectable guild mark row. Init shows the mark's image and text. SetUseBtn shows the button
 * only for owned marks, with a different sprite pair when the mark equals the guild's current
 * GudURL. A press sets that URL on the guild data and asks the owning GuildMarkChange to refresh
 * all rows.
 */
using UnityEngine;

public class GuildMarkListItem : MonoBehaviour {

	public tk2dSprite MarkImg;
	public tk2dSprite MarkRoundImg;
	public TextLabel InfoText;
	public tk2dUIItem UseBtn;
	public tk2dSlicedSprite BtnSprite;
	public tk2dSprite UseSprite;

	private GuildMarkData data;
    private GuildMarkChange ChangeUi;
	// Use this for initialization
	void Start ()
	{
		UseBtn.OnClick += TouchMarkChange;
	}

	public void Init(GuildMarkData _data,GuildMarkChange _window)
	{
		data = _data;
        ChangeUi = _window;
		InfoText.text = _data.infoText;
		MarkImg.SetSprite (_data.ImgUrl);
        SetUseBtn();
	}

    public void SetUseBtn()
    {
        bool used = data.ImgUrl == GuildManager.instance.userGuildData.GudURL;
        bool ishave = data.myisHave;

        BtnSprite.gameObject.SetActive(ishave);
        if (ishave)
        {
            UseSprite.SetSprite(used == true ? "Guild_Text_23" : "Guild_Text_24");
            BtnSprite.SetSprite(used == true ? "Button_117X87_03" : "Button_117X67_00");
        }
    }
    private void TouchMarkChange()
    {
        GuildManager.instance.userGuildData.GudURL = data.ImgUrl;
  
        ChangeUi.RefeshIcon();
    }
	// Update is called once per frame
	void Update () {
	
	}
}
