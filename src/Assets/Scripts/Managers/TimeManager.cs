/*
 * Keeps game time in one shared instance that is created on first use. It maps a TimeState onto
 * Unity's global Time.timeScale and stores the gap between the server clock and the local clock,
 * so Now follows server time. Until GetServerTime's reply reaches ReceiveServerTime, the gap is
 * zero and Now equals local time. The countdown, cool-time and elapsed-time helpers all measure
 * against Now.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimeManager {

    /// <summary>
    /// Seconds added to DateTime.Now; positive when the server is ahead. For example, a server time
    /// of 12:00:10 read at a local 12:00:00 gives 10.
    /// </summary>
    double timeGapSec;

    private TimeState timeState;
    TimeState m_BattleTimeState;

    public TimeManager()
    {
    }

    static TimeManager m_pTime = null;

    DateTime CastleBattleEndtTime;
    DateTime m_OutTime;
    public DateTime outTime
    {
        get { return m_OutTime; }
        set { m_OutTime = value; }
    }

    static public TimeManager instance
    {
        get
        {
            if (m_pTime == null)
            {
                m_pTime = new TimeManager();
            }

            return m_pTime;
        }
    }

    public DateTime ParseExact(string timeStr)
    {
        // The all-zero date becomes MinValue, so getCountDownText treats it as already finished
        // and returns CompleteTimeText[0].
        if (timeStr.Equals("0000-00-00 00:00:00"))
        {
            return DateTime.MinValue;
        }
        return DateTime.ParseExact(timeStr, "yyyy-MM-dd HH:mm:ss", null);
    }
    
    public void set_TimeState(TimeState state)
    {
        // With the camera option off, Slow and SlowDouble are dropped before timeState is stored,
        // so the previous state and scale stay in effect.
        if(!UserMain.instance.optionData.CameraOption)
        {
            if (state == TimeState.Slow || state == TimeState.SlowDouble)
            {
                return;
            }
        }

        timeState = state;

        // A state without a case here is still stored, but Time.timeScale keeps its old value.
        switch (timeState)
        {
            case TimeState.Normal:
                Time.timeScale = 1.0f;
                break;
            case TimeState.GamePause:
            case TimeState.SkillPause:
                Time.timeScale = 0.0f;
                break;
            case TimeState.Double:
                Time.timeScale = 1.5f;
                break;
            case TimeState.Slow:
                Time.timeScale = 1.0f;
                break;
            case TimeState.SlowDouble:
                Time.timeScale = 1.5f;
                break;
            case TimeState.RaidEnd:
                Time.timeScale = 0.7f;
                break;
        }
    }
    
    public TimeState get_TimeState()
    {
        return timeState;
    }

    public DateTime Now{
        get {
            return DateTime.Now.AddSeconds(timeGapSec);
        }
    }

    public void GetServerTime()
    {
        NetManager.instance.getServerTime(new netReciveDataDel(ReceiveServerTime));
    }

    void ReceiveServerTime(Dictionary<string, object> _data)
    {
        string serverTimeStr = JsonDecode.toString("ServerTime", _data);
        DateTime serverTime = DateTime.Parse(serverTimeStr);
        DateTime nowTime = DateTime.Now;

        // Later server replies replace the gap rather than adding to it.
        timeGapSec = (serverTime - nowTime).TotalSeconds;
    }

    public void runBossEffect(bool bRun)
    {
        if (bRun)
        {
            // The saved state is restored by runBossEffect(false), so calls should pair true then
            // false. A second true overwrites the saved state.
            m_BattleTimeState = timeState;
            if (m_BattleTimeState != TimeState.Normal)
            {
                set_TimeState(TimeState.Normal);
            }
        }
        else
        {
            set_TimeState(m_BattleTimeState);
        }
    }

    public void setCastleBattleEndTime(string time)
    {
        CastleBattleEndtTime = this.ParseExact(time);
    }

    public string getCastleBattleTimeString()
    {
        if (CastleBattleEndtTime <= this.Now)
        {
            return TextData.CompleteTimeText[0];
        }
        return string.Format(TextData.CompleteTimeText[5], getCountDownText(CastleBattleEndtTime));
    }

    #region 남은시간.

    public string getCountDownText(DateTime time)
    {
        if (time <= this.Now)
        {
            return TextData.CompleteTimeText[0];
        }

        // Only the two largest units are shown, truncated. For example, 1 day 5 h 30 m uses index
        // 1 with 1 and 5, and 45 s uses index 13.
        TimeSpan lstTime = time - Now;
        if (lstTime.Days > 0)
        {
            return string.Format(TextData.CompleteTimeText[1], lstTime.Days, lstTime.Hours);
        }
        if (lstTime.Hours > 0)
        {
            return string.Format(TextData.CompleteTimeText[2], lstTime.Hours, lstTime.Minutes);
        }
        if (lstTime.Minutes > 0)
        {
            return string.Format(TextData.CompleteTimeText[3], lstTime.Minutes, lstTime.Seconds);
        }

        return string.Format(TextData.CompleteTimeText[13], lstTime.Seconds);
    }
    #endregion

    #region 쿨타임 남았는지.

    public bool isCoolTimeHour(DateTime startTime, int nHour)
    {
        // nHour * 3600 is int arithmetic, so it only holds up to about 596,523 hours before
        // overflowing.
        return isCoolTimeSec(startTime, nHour * 60 * 60);
    }

    public bool isCoolTimeMin(DateTime startTime, int nMin)
    {
        return isCoolTimeSec(startTime, nMin * 60);
    }

    public bool isCoolTimeSec(DateTime startTime, int nSec)
    {
        // True once startTime plus nSec is at or before Now, meaning the wait has fully passed.
        return startTime.AddSeconds(nSec) <= this.Now;
    }

    public bool isToday(DateTime checkTime)
    {
        if (checkTime.Year == this.Now.Year && checkTime.Month == this.Now.Month && checkTime.Day == this.Now.Day)
        {
            return true;
        }
        return false;
    }

    public string getPassTimeText(DateTime _time)
    {
        // Days are capped at 99. For example, 2 h 45 m ago gives "2" + text[9] + text[12]. A
        // future _time gives negative parts, so it falls through to the seconds branch.
        TimeSpan timeGap = this.Now - _time;

        if (timeGap.Days > 0)
        {
            int nTempDay = timeGap.Days;

            if (nTempDay > 99)
            {
                nTempDay = 99;
            }

            return nTempDay + TextData.CompleteTimeText[8] + TextData.CompleteTimeText[12];
        }
        else if (timeGap.Hours > 0)
        {
            return timeGap.Hours + TextData.CompleteTimeText[9] + TextData.CompleteTimeText[12];
        }
        else if (timeGap.Minutes > 0)
        {
            return timeGap.Minutes + TextData.CompleteTimeText[10] + TextData.CompleteTimeText[12];
        }
        else
        {
            return timeGap.Seconds + TextData.CompleteTimeText[11] + TextData.CompleteTimeText[12];
        }
    }
    #endregion
}
