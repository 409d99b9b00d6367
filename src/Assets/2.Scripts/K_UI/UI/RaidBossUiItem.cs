/*
 * One row in the raid boss list. SetData shows a stage's name and info, and tapping the row stores
 * that stage in RaidManager and swaps the current UI for the raid room maker.
 */
using UnityEngine;

public class RaidBossUiItem : MonoBehaviour
{
    public GameObject LineObject;

    public TextMesh Title_TextMesh;
    public TextMesh Info_TextMesh;

    public tk2dUIItem SelectItem;

    private NewStageData data = null;

    void Start()
    {
        SelectItem.OnClick += TouchBossUiItem;
    }

    void Update()
    {

    }
    private void TouchBossUiItem()
    {
        RaidManager.instance.stgData = data;
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.RaidRoomMakerUI, SoundIndex.menu_button_1);
    }

    int get_HourBit(int hour)
    {
        if (hour < 0 || hour > 23)
        {
            // 정책상 오류내면 안됨
            Debug.LogError("Over Hour:" + hour);
        }

        // Returns a mask with only bit "hour" set, so hour 5 gives 32. Out-of-range hours are
        // logged but not rejected.
        return (1 << hour);
    }

    public void SetData(NewStageData _data)
    {
        if (_data == null)
        {
            return;
        }

        data = _data;

        Title_TextMesh.text = data.stageName;
        Info_TextMesh.text = data.stageInfo;
    }
}
