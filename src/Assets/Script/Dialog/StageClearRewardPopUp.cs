/*
 * Shows the stage-clear reward text with an icon for the selected stage mode, behind the same
 * delayed, counter-rotating background layers as the level-up popup.
 */
using UnityEngine;

public class StageClearRewardPopUp : PopupControl
{

    public tk2dUIItem btn_OK;
    public TextLabel infoText;
    public GameObject backRotateObj1;
    public GameObject backRotateObj2;

    public StageLevelListItem   stageLevelIcon;

    bool m_bRunRot = false;
    Vector3 rotSpeed = new Vector3(0, 0, 15);
    Vector3 rotSpeed2 = new Vector3(0, 0, -7);

    void Start()
    {
        btn_OK.OnClick += this.TouchOkButton;

        backRotateObj1.SetActive(false);
        backRotateObj2.SetActive(false);

        BringIn();

        // Called by name after 0.2 seconds; the background layers stay hidden until then.
        Invoke("RunBackRoate", (0.2f));
    }

    void Update()
    {
        if (m_bRunRot)
        {
            backRotateObj1.transform.Rotate(rotSpeed * Time.deltaTime);
            backRotateObj2.transform.Rotate(rotSpeed2 * Time.deltaTime);
        }
    }

    void RunBackRoate()
    {
        backRotateObj1.SetActive(true);
        backRotateObj2.SetActive(true);

        m_bRunRot = true;
    }

    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);

        btn_OK.gameObject.SetActive(m_popupData.type == PopupType.Notice);
        infoText.text = m_popupData.text;
        infoText.maxWidth = 500;

       // The icon is set from SelectStageMode minus one, so mode 1 shows entry 0.
       stageLevelIcon.setLevelData(GameData.SelectStageMode-1, false, null);
    }
}
