/*
 * Records one pending change to a controller's component set: the change kind, the component
 * itself, and its type and unique ID. The type and ID are copied when the record is made, so later
 * changes to the component's comType are not reflected here.
 */
using UnityEngine;

public class ComponentChangeClass {

	private ComponentChangeType m_ChangeType;
	private ComponentType m_ComponentType;
	private	int m_nComponentUniqueID;
	private ComponentBase m_ComponentBase;
	
	public ComponentChangeClass (ComponentChangeType type, ComponentBase com) 
	{
		m_ChangeType = type;
		m_ComponentType = com.comType;
		m_nComponentUniqueID = com.uniqueID;
		m_ComponentBase = com;
	}
	
	public ComponentChangeType changeType {
		get
		{
			return m_ChangeType;
		}
	}
	
	public ComponentType componentType {
		get
		{
			return m_ComponentType;
		}
	}

	public int uniqueID {
		get
		{
			return m_nComponentUniqueID;
		}
	}

	public ComponentBase comBase {
		get
		{
			return m_ComponentBase;
		}
	}
}
