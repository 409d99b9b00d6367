/*
 * Base class for the friend screen's tab panels, storing each panel's tab type. BringIn runs
 * initUI only while the flag that the base initUI sets is still false.
 */
using UnityEngine;

public class FriendSubUI : MonoBehaviour {
    FriendTap m_subType;
    bool m_bInit;

    public FriendTap subType
    {
        get
        {
            return m_subType;
        }
        set
        {
            m_subType = value;
        }
    }

    public virtual void initUI()
    {
        m_bInit = true;
    }

    public virtual void BringIn()
    {
        if (!m_bInit)
        {            
            initUI();
        }
    }

    public virtual void refreshUI()
    {

    }
}
