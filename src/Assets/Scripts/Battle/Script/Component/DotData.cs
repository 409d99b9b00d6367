/*
 * Tracks one damage-over-time instance. Each Update adds frame time, fires the callback whenever
 * checkTime has passed since the last tick, and ends after endTime.
 */
using UnityEngine;

public class DotData {

    enum State
    {
        Run,
        End,
    }

    
    private int m_nDamage;

    private Att m_DmgAtt;
    private float m_fRunTime;
    private float m_fEndTime;
    private float m_fCheckTime;
    private float m_fDamageTime;

    private State state;

    private ComponentController m_DamageOwner;//데미지를 입힌 Owner

    private DotDamageEventDel eventDel;
    

    public DotData(int damage, Att att, float checkTime, float endTime, DotDamageEventDel del, ComponentController dmgOwner)
    {
        m_nDamage = damage;
        m_DmgAtt = att;
        m_fEndTime = endTime;
        m_fCheckTime = checkTime;
        eventDel = del;
        state = State.Run;
        m_DamageOwner = dmgOwner;
    }



    public bool Update()
    {
        if (state == State.End)
            return false;

        m_fRunTime += Time.deltaTime;
        m_fDamageTime += Time.deltaTime;

        // The end is checked only on frames without a tick, so a tick that lands at endTime still
        // fires. E.g. checkTime 1 and endTime 3 give ticks near 1, 2 and 3, and the next frame
        // ends it.
        if (m_fDamageTime >= m_fCheckTime)
        {
            if (eventDel != null)
            {
                eventDel(m_nDamage, m_DmgAtt, m_DamageOwner);
            }

            m_fDamageTime = 0;
        }
        else
        {
            
            if (m_fRunTime >= m_fEndTime)
            {
                state = State.End;
                // Returning false tells DotComponent to drop this entry.
                return false;
            }
        }

        return true;
    }

}
