/*
 * Shows the daily attendance popup. It ticks up to five check marks for the reward day and
 * downloads a banner from the URL in the popup text. When OK is pressed, it claims each entry of
 * UserMain.missionLwdLst one request at a time before closing. Each reply updates the player's
 * currencies and triggers the next claim through OkButtonUI, using sendCnt as the position in the
 * list. Update polls the download until it finishes or fails.
 */
using UnityEngine;
using System.Collections.Generic;

//일일 이벤트 팝업
public class DayDayEventPopUp : PopupControl
{
    public GameObject[] checkObjArr;

    public tk2dUIItem OkButton;
    public tk2dSpriteFromTexture urlImg;
    private string eventImgUrl;
    private WWW www;
    private int sendCnt;

    private void Start()
    {
        OkButton.OnClick += OkButtonUI;//ok 버튼 팝업 종료
        
        eventImgUrl = m_popupData.text; //왼쪽 URL로 오른쪽배너 이미지url을 런타임 다운로드 (연애촬영 이미지는 연애촬영 팝업에서 로드 처리)
        sendCnt = 0;

        if(UserMain.instance.missionLwdLst.Count <=0)
            Debug.LogError("UserMain.instance.missionLwdLst.Count:" + UserMain.instance.missionLwdLst.Count);

        // With no new-user reward day, claiming starts at once and no marks or banner are shown.
        if (UserMain.instance.newUserRwd <= 0)
        {
            OkButtonUI();
            return;
        }

        // Example: newUserRwd 3 ticks marks 0 to 2 and punches mark 2. newUserRwd 7 ticks marks 0
        // to 4 and punches none, since its last day is past the cap.
        for (int i = 0; i < UserMain.instance.newUserRwd; i++)
        {
            if (i >= 5)
                break;
            
            if (i == UserMain.instance.newUserRwd - 1)
            {
                checkObjArr[i].gameObject.SetActive(true);

                PunchScale.Do(checkObjArr[i].gameObject, Vector3.one, 1f, 0f, null, null);
            }
            else
            {
                checkObjArr[i].gameObject.SetActive(true);
            }
        }

        if (eventImgUrl == null)
        {
            Debug.LogError("Event Img URL is Null");
            OkButtonUI();
        }
        else
        {
            www = new WWW(eventImgUrl);//url에서 배너 이미지 런타임 다운로드 처리
        }
    }

    private void closeWWW()
    {
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Sends the claim for the entry at sendCnt, or closes once every entry has been sent; an empty
    /// list closes at once.
    /// </summary>
    private void OkButtonUI()
    {
        if (sendCnt >= UserMain.instance.missionLwdLst.Count)
            TouchOkButton();
        else
            NetManager.instance.SendReceiveMissionItemGet((int)NetRequest.GetMissionItem,UserMain.instance.missionLwdLst[sendCnt], ReceiveMissionItem);
    }

    //출석 보상 받기.
    private void ReceiveMissionItem(Dictionary<string, object> _data)
    {
        int goBell = JsonDecode.toInt("GoBell", _data);
        int swBell = JsonDecode.toInt("SwBell", _data);
        long gold = JsonDecode.toLong("Gold", _data);
        int actPw = JsonDecode.toInt("ActPw", _data);
        int svBell = JsonDecode.toInt("SvBell", _data);
        int monTk = JsonDecode.toInt("MonTk", _data);
        int BlkCo = JsonDecode.toInt("BlkCo", _data);
        //서버에서 돈 재취합. 구조체에 보너스 적용 포인트 넣기.
        UserMain.instance.updateSeverPoint(MoneyType.Cash, goBell);
        UserMain.instance.updateSeverPoint(MoneyType.Stamina, swBell);
        UserMain.instance.updateSeverPoint(MoneyType.Game, gold);
        UserMain.instance.updateSeverPoint(MoneyType.ActPw, actPw);
        UserMain.instance.updateSeverPoint(MoneyType.Friend, svBell);
        UserMain.instance.updateSeverPoint(MoneyType.Unit_Ticket, monTk);
        UserMain.instance.updateSeverPoint(MoneyType.BlkCo, BlkCo);

        // Advancing the count and calling OkButtonUI again chains the next claim after each reply.
        sendCnt += 1;
        OkButtonUI();
    }

    private void Update()
    {
        // A finished download builds the sprite from the texture, and an error shows an alert.
        // Both paths dispose the request so polling stops.
        if (www != null)
        {
            if (www.isDone && www.error == null)
            {
                urlImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), www.texture, tk2dBaseSprite.Anchor.MiddleCenter, transform);
                closeWWW();
            }
            else if (www.error != null)
            {
                PopUpManager.instance.addAlertPopDialog(www.error);//에러 처리
                closeWWW();
            }
        }
    }
}
