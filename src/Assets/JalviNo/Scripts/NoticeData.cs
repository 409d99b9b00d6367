/*
 * Shows server notices one at a time in a native web view and remembers, for the current day,
 * which notices the player chose not to see again. The constructor restores today's flags from
 * PlayerPrefs, setData adds notices with a false flag, and showNotice opens the first notice that
 * is neither shown this session nor flagged. Closing the view calls noticeViewClose, which records
 * the flag and calls showNotice again. Notices therefore chain until none is left, and the flags
 * are then saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


public class NoticeData
{
    public List<NoticeInfo> noticeData = new List<NoticeInfo>();


    Dictionary<string, object> todayOpenPassURL;
    string m_nShowIdx = null;

	public NoticeData()
    {
        checkNoticeSaveData();
		if (todayOpenPassURL == null)
		{
			todayOpenPassURL = new Dictionary<string, object>();
		}
    }

    public void setData(List<System.Object> _data)
    {
        for (int i = 0; i < _data.Count; ++i)
        {
            noticeData.Add(new NoticeInfo((Dictionary<string, object>)_data[i]));
            // Flags restored for today are kept; only notice ids not seen before start as false.
            if (!todayOpenPassURL.ContainsKey(noticeData[i].m_nIDx))
                todayOpenPassURL.Add(noticeData[i].m_nIDx, false);
        }
    }


	public void checkNoticeSaveData()
    {

        if (TextData.debug) Debug.Log("checkNoticeSaveData");

            
        if (PlayerPrefs.HasKey("NoticeDay") && PlayerPrefs.HasKey("Notice"))
        {
            // Saved flags are restored only when the stored day of the month equals today's.
            // Otherwise they are ignored, and the constructor creates an empty map.
            if (DateTime.Now.Day == PlayerPrefs.GetInt("NoticeDay"))
            {
                string saveString = PlayerPrefs.GetString("Notice");
                Debug.Log("saveString : " + saveString);
                todayOpenPassURL = Json.Deserialize(saveString) as Dictionary<string, object>;

                Debug.Log("saveString Cnt: "+todayOpenPassURL.Count);
            }
        }
    }

    public void showNotice()
    {
        m_nShowIdx = null;

        for (int i = 0; i < noticeData.Count; ++i)
        {
			Debug.Log("noticeData[" + i + "].m_bshow: " + noticeData[i].m_bshow + " :: " + Convert.ToBoolean(todayOpenPassURL[noticeData[i].m_nIDx]));
            if (!noticeData[i].m_bshow && !Convert.ToBoolean(todayOpenPassURL[noticeData[i].m_nIDx]))
            {
				Debug.Log("showNotice ");
                // The close callback is registered before the view opens, so that closing this
                // view continues the chain.
                NativeListener.instance.webCloseEventDel = noticeViewClose;
				// 오늘은 이 창을 열지 않음.
                string strURL = URLData.WebServerURL + "/Info/GetNotice/popup/" + noticeData[i].m_nIDx;

				Debug.Log("url ; " + strURL);

                NativeBinding.StartWebView(strURL, Screen.width, Screen.height, "btn_close", 80, 80 , noticeData[i].m_todayMark);
                noticeData[i].m_bshow = true;
                m_nShowIdx = noticeData[i].m_nIDx;
                break;
            }
        }

        // This branch is reached only when no notice was opened in this pass, so the flags and
        // today's day are saved once, after the chain ends.
        if (noticeData.Count > 0 && string.IsNullOrEmpty(m_nShowIdx))
        {
			Debug.Log("Save Notice state ");
            //저장
 			PlayerPrefs.SetInt("NoticeDay", DateTime.Now.Day);
          	string to_save = Json.Serialize(todayOpenPassURL);
			PlayerPrefs.SetString("Notice", to_save);
        }
    }

    public void noticeViewClose(string param)
    {
		Debug.Log("noticeViewClose " + param);
        NativeListener.instance.webCloseEventDel = null;
        // An empty param leaves the flag unchanged. Only the exact text "True" sets the flag; any
        // other value clears it.
        if (!string.IsNullOrEmpty(param))
        {
            bool convertBool = false;

            if (param.Equals("True"))
            {
                convertBool = true;
			}

			Debug.Log("converBool " + convertBool);
			Debug.Log("todayOpenPassURL[m_nShowIdx] " + todayOpenPassURL[m_nShowIdx]);
			todayOpenPassURL[m_nShowIdx] = convertBool;
		}

        showNotice();
    }

}

public class NoticeInfo
{
    public NoticeInfo(Dictionary<string, object> _data)
    {
        m_nIDx = JsonDecode.toString("idx", _data);
        m_todayMark = (JsonDecode.toInt("today", _data) == 1) ? true : false;
    }
    
    public string m_nIDx; // 번호 인덱스
    public bool m_todayMark; // 오늘 더보지 않기 표시 존재 유무
    public bool m_bshow; // 이번 앱시작시 보여준건지 확인
}
