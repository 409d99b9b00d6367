/*
 * Shows guild rank reward info as localized text loaded from the file named by the static
 * LoadTextFile plus the locale code. An optional title sprite comes from the static TitleName, and
 * both statics must be set before BringIn runs.
 */
using UnityEngine;

public class GuildRankInfoPopControl : UIBase
{
    //길드 랭킹보상 팝업
    public static string TitleName;
    public static string LoadTextFile = string.Empty;

    public tk2dUIItem outBtn;

    public tk2dUIScrollableArea giftScrollArea;

    public TextLabel rankInfoText;
    public tk2dSprite PopupTItle;

    private string fileName=string.Empty;

    private void Start()
    {
        outBtn.OnClick += outBtnUI;//팝업 종료
    }

    public override void BringIn()
    {
        base.BringIn();

        // TitleName is used once and then cleared, so a later opening keeps the current title
        // sprite unless a new name is set.
        if (!string.IsNullOrEmpty(TitleName))
        {
            PopupTItle.SetSprite(TitleName);
            TitleName = null;
        }
        
        fileName = LoadTextFile;

        UIManager.instance.set_BackImg(this);

        rankInfoText.text = ResourceManager.instance.LoadLocalText(fileName + GameData.LocaleCode);

        // The scroll length is set to the text's height, so the whole text can be scrolled.
        this.giftScrollArea.ContentLength = this.rankInfoText.GetHeightSize();
    }

    //팝업 종료
    private void outBtnUI()
    {
        UIManager.instance.release_UI(SoundIndex.menu_button_1);
    }
}
