/*
 * Times one buff. Each Update adds the frame's delta time to a run total that starts at zero. When
 * the total reaches the end time passed in, the buff switches to its end state and calls the
 * destroy callback with itself once. Every later Update returns at once.
 */
using UnityEngine;



public delegate void DestroyEventDel(BuffData data);
public class BuffData {
	private BuffSkillType	m_BuffSkillType;
	private BuffType		m_BuffType;
	private float 			m_fBuffValue;

	private float 			m_fRunTime;
	private float			m_fEndTime;


	enum State {Run, End};

	private State			state;	
	private DestroyEventDel	destroyEventDel;

	private GameObject		buffObj;

	public BuffData(BuffSkillType skillType, BuffType type, float value, float endTime,  DestroyEventDel del)
	{
		buffSkillType = skillType;
		buffType = type;
		buffValue = value;

		m_fEndTime = endTime;
		destroyEventDel = del;

		state = State.Run;
	}

	public BuffSkillType buffSkillType
	{
		get{ return m_BuffSkillType;}
		set{m_BuffSkillType = value;}
	}

	public BuffType buffType
	{
		get{	return m_BuffType;}
		set{m_BuffType = value;}
	}

	public float buffValue
	{
		get{return m_fBuffValue;	}
		set{m_fBuffValue = value;	}
	}

	public void Update()
	{
		if(state == State.End)
			return;

		m_fRunTime += Time.deltaTime;
		
		// An end time of zero or less fires on the first Update.
		if(m_fRunTime >= m_fEndTime)
		{
			state = State.End;
			destroyEventDel(this);
		}

	}
	

	public void Destroy()
	{

	}

}
