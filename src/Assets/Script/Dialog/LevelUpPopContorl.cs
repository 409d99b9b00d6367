/*
 * Shows a level-up notice whose two background layers start spinning in opposite directions 0.2
 * seconds after Start.
 */
using UnityEngine;

public class LevelUpPopContorl : PopupControl
{
    public tk2dUIItem btn_OK;

    public TextMesh titleText;
    public TextLabel infoText;
    public GameObject backRotateObj1;
    public GameObject backRotateObj2;

    bool m_bRunRot = false;
    Vector3 rotSpeed = new Vector3(0, 0, 15);
    Vector3 rotSpeed2 = new Vector3(0, 0, -7);

    void Start()
    {
        btn_OK.OnClick += this.TouchOkButton;

        backRotateObj1.SetActive(false);
        backRotateObj2.SetActive(false);

        BringIn();

        // RunBackRoate is called by name after 0.2 seconds, so renaming the method breaks the
        // delay; until then the layers stay hidden.
        Invoke("RunBackRoate", (0.2f));
    }

    void Update()
    {
        if (m_bRunRot)
        {
            // Speeds are degrees per second about z, scaled by deltaTime: 15 one way for the first
            // layer, 7 the other way for the second.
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

        // OK is shown only for Notice popups; an empty title lifts the info text 30 units into the
        // title's space.
        btn_OK.gameObject.SetActive(m_popupData.type == PopupType.Notice);
        titleText.gameObject.SetActive(!m_popupData.isImageTitle);
        titleText.text = m_popupData.title;

        if (string.IsNullOrEmpty(m_popupData.title))
        {
            infoText.transform.localPosition += new Vector3(0, 30, 0);
        }

        infoText.text = m_popupData.text;
        infoText.maxWidth = 500;
    }
}
