/*
 * Popup that shows the units that reached max level and grants the gem reward for them. When the
 * popup data arrives, initPopUp shrinks the background if there are three or fewer units. It then
 * moves the icon slots into a layout for the unit count and creates one MaxLevelUnitIcon per entry
 * in GameData.MaxLevelUnitList. Each entry's value is added to a gem total, which is credited once
 * as Cash, and each unit is registered through SetMaxLevelUnit. Start hooks up the OK button and
 * turns on the spinning background, which Update rotates every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UnitMaxLevelGiftUI : PopupControl {
    public tk2dUIItem btn_OK;

    public TextLabel infoText;

    public tk2dSlicedSprite backImg1;
    public tk2dSlicedSprite backImg2;
    public GameObject backRotateObj2;

    /// <summary>
    /// Placeholder slots for the icons, one per unit, indexed in the order MaxLevelUnitList is
    /// enumerated.
    /// </summary>
    public Transform[] maxLevelUnitIconTr;

    private MaxLevelUnitIcon[] maxLevelUnitIcon;

    private bool m_bRunRot = false;
    private Vector3 rotSpeed = new Vector3(0f, 0f, 15f);
    /// <summary>
    /// Rotation in degrees per second about z; Update uses only this one.
    /// </summary>
    private Vector3 rotSpeed2 = new Vector3(0f, 0f, -7f);

    /// <summary>
    /// Shorter background heights used when three or fewer units leave empty space below the icons.
    /// </summary>
    private float smallSize1 = 550f;
    private float smallSize2 = 380f;
    private float infoTextY = -320f;
    private float btnY = -490f;

	// Use this for initialization
	void Start () 
    {
        btn_OK.OnClick += TouchOkButton;
        RunBackRoate();
        BringIn();
	}

    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);

        infoText.text = m_popupData.text;

        btn_OK.gameObject.SetActive(true);

        // 유닛의 갯수에 따라서 바닥 크기 줄이기
        if (GameData.MaxLevelUnitList.Count <= 3)
        {
            // 버튼의 위치 조절
            Vector3 btnPos = btn_OK.transform.localPosition;
            btnPos.y = btnY;
            btn_OK.transform.localPosition = btnPos;

            // infoText의 위치 조절
            Vector3 infoTxtPos = infoText.transform.localPosition;
            infoTxtPos.y = infoTextY;
            infoText.transform.localPosition = infoTxtPos;

            backImg1.dimensions = new Vector2(backImg1.dimensions.x, smallSize1);
            backImg2.dimensions = new Vector2(backImg2.dimensions.x, smallSize2);
        }

        Vector3 tr_Pos = Vector3.zero;

        // 유닛 보상에 대한 UI를 정렬합니다.
        switch (GameData.MaxLevelUnitList.Count)
        {
            case 1:
                // A single icon is centred horizontally while keeping its slot's height.
                tr_Pos = maxLevelUnitIconTr[0].transform.localPosition;
                tr_Pos.x = 0f;
                maxLevelUnitIconTr[0].transform.localPosition = tr_Pos;
                break;
            case 2:
                // 위치 그대로                
                break;
            case 3:
                // 3번째 UI를 1번째 UI 위로
                float y = maxLevelUnitIconTr[0].transform.localPosition.y;
                tr_Pos = maxLevelUnitIconTr[2].transform.localPosition;
                tr_Pos.y = y;
                maxLevelUnitIconTr[0].transform.localPosition = tr_Pos;

                // 4번째 UI를 2번째 UI 위로
                tr_Pos = maxLevelUnitIconTr[3].transform.localPosition;
                tr_Pos.y = y;
                maxLevelUnitIconTr[1].transform.localPosition = tr_Pos;

                // 5번째 UI를 3번째 UI 위로
                tr_Pos = maxLevelUnitIconTr[4].transform.localPosition;
                tr_Pos.y = y;
                maxLevelUnitIconTr[2].transform.localPosition = tr_Pos;

                break;
            case 4:
                // 3번째 UI를 1번째 UI 위로
                float y2 = maxLevelUnitIconTr[2].transform.localPosition.y;
                tr_Pos = maxLevelUnitIconTr[0].transform.localPosition;
                tr_Pos.y = y2;
                maxLevelUnitIconTr[2].transform.localPosition = tr_Pos;

                // 4번의 UI를 2번째로
                tr_Pos = maxLevelUnitIconTr[1].transform.localPosition;
                tr_Pos.y = y2;
                maxLevelUnitIconTr[3].transform.localPosition = tr_Pos;
                break;
        }

        // 해당 유닛의 갯수에 맞게 만든다.
        maxLevelUnitIcon = new MaxLevelUnitIcon[GameData.MaxLevelUnitList.Count];

        int i = 0; // 배열 인덱스
        int unitGetGemCnt = 0;

        foreach (KeyValuePair<int,int> unitTemp in GameData.MaxLevelUnitList)
        {
            GameObject obj = Instantiate(Resources.Load("K_UI/ListItem/MaxLevelUnitIcon")) as GameObject;

            maxLevelUnitIcon[i] = obj.GetComponent<MaxLevelUnitIcon>();
            // Each icon is parented to the slot with the same index, so the list must not hold
            // more entries than there are slots.
            obj.transform.parent = maxLevelUnitIconTr[i].transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            // 최종적으로 필요한 데이터는 UnitData
            maxLevelUnitIcon[i].set_UnitData(UserMain.instance.get_UnitData(unitTemp.Key), unitTemp.Value);

            // Each entry's value is this unit's gem reward, e.g. rewards of 5 and 10 give 15 Cash
            // below.
            unitGetGemCnt += unitTemp.Value;

            //최고레벨 유닛 리스트 서버에 + 1
            UserMain.instance.SetMaxLevelUnit(UserMain.instance.get_UnitData(unitTemp.Key).tableID);

            i++;
        }

        // The summed reward is credited in one call after all icons are created.
        UserMain.instance.addPlayerPoint(MoneyType.Cash, unitGetGemCnt);
    }

    void RunBackRoate()
    {
        backRotateObj2.SetActive(true);
        m_bRunRot = true;
    }

    #region Update
    // Update is called once per frame
	void Update () 
    {
        if (m_bRunRot)
        {
            // Frame-rate independent: at -7 degrees per second, a 0.02 s frame turns the object by
            // -0.14 degrees.
            backRotateObj2.transform.Rotate(rotSpeed2 * Time.deltaTime);
        }	
	}
    #endregion
}
