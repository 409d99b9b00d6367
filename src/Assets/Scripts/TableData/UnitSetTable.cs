/*
 * Holds one unit-set row with five unit IDs, a money reward and a buff. UnitSetCheck compares a
 * given list against the five IDs, and MissionSuccessCheck asks UserMain whether the player owns
 * each one. SuccessPopup shows the reward popup at most once per instance, guarded by m_OpenFlag.
 */
using System.Collections.Generic;

public class UnitSetTable 
{
    private int m_nIDX = 0;

    private int m_nBuffValue = 0;
    private string m_SetName = null;
    private string m_SetInfo = null;

    private MoneyType m_MoneyType;
    private int m_MoneyCnt;

    private bool m_OpenFlag = false;

    private int[] m_nUnitTableID = new int[5];
    private UnitSetBuffType m_buffType = UnitSetBuffType.Max;
    public UnitSetTable(List<object> values)
    {
        // Column order is index, five unit IDs, money type, money count, buff type, buff value,
        // set name, then set info.
        int nIndex = 0;

        m_nIDX = System.Convert.ToInt32(values[nIndex++]);

        for (int i = 0; i < 5; i++)
        {
            m_nUnitTableID[i] = System.Convert.ToInt32(values[nIndex++]);
        }

        m_MoneyType = (MoneyType)System.Convert.ToInt32(values[nIndex++]);
        m_MoneyCnt = System.Convert.ToInt32(values[nIndex++]);

        m_buffType = (UnitSetBuffType)System.Convert.ToInt32(values[nIndex++]);
        m_nBuffValue = System.Convert.ToInt32(values[nIndex++]);

        m_SetName = System.Convert.ToString(values[nIndex++]);
        m_SetInfo = System.Convert.ToString(values[nIndex++]);
    }

    public int id{ get { return m_nIDX; } }
    public int[] unitTableID { get { return m_nUnitTableID; } }

    public UnitSetBuffType buffType { get { return m_buffType; } }
    public int buffValue { get { return m_nBuffValue; } }

    public string title { get { return m_SetName; } }
    public string info { get { return m_SetInfo; } }

    public MoneyType MoneyType { get { return m_MoneyType; } }
    public int MoneyCnt { get { return m_MoneyCnt; } }

    /// <summary>
    /// Computed from UserMain on each read rather than stored.
    /// </summary>
    public bool ReceiveFlag { get { return UserMain.instance.CheckMonBookComplete(m_nIDX); } }

    /// <summary>
    /// Returns true only when every ID in _unitList is one of the five set IDs and all five slots
    /// end up matched. For example, the five IDs plus one unknown ID fails, and a list missing one
    /// ID fails. Repeats in the list are allowed. If the set itself repeats an ID, only the first
    /// matching slot is ever marked, so that set cannot pass. An empty list returns false.
    /// </summary>
    public bool UnitSetCheck(int[] _unitList)
    {
        bool[] flagArr = new bool[5];

        foreach (int _id in _unitList)
        {
            bool findFlag = false;

            for(int i = 0; i < m_nUnitTableID.Length; i++)
            {
                if (_id == m_nUnitTableID[i])
                {
                    findFlag = true;
                    flagArr[i] = true;
                    break;
                }
            }

            if (!findFlag)
            {
                return false;
            }
        }

        foreach (bool _flag in flagArr)
        {
            if (!_flag)
            {
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Walks all five set IDs and returns false at the first one UserMain reports as not owned.
    /// </summary>
    public bool MissionSuccessCheck()
    {
        foreach (int _id in m_nUnitTableID)
        {
            if (!UserMain.instance.UnitHaveCheck(_id))
            {
                return false;
            }
        }

        return true;
    }

    public bool OpenFlag { get { return m_OpenFlag; } }

    public void SuccessPopup()
    {
        if (m_OpenFlag)
        {
            return;
        }

        // The flag is set before the tutorial and title checks, so a popup suppressed there is
        // never shown later by this instance.
        m_OpenFlag = true;

        if (TutoManager.instance.TutoPlayCheck())
        {
            return;
        }

        if (Main.instance.mainState == MainState.Title)
        {
            return;
        }

        // The popup carries the set's reward type and amount, plus this set itself.
        PopupData popupData = new PopupData(PopupType.Notice | PopupType.GetPointShow, "Popup_05", title);
        popupData.pointType = this.MoneyType;
        popupData.point = MoneyCnt;

        popupData.UnitSetData = this;

        PopUpManager.instance.addPopDialog(PopUpUI.MissionSuccessPopup, popupData);
    }
}
