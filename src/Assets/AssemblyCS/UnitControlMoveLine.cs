// The line drawn from a unit to where the player sent it, while it walks there (made by EffectManager.make_MoveLine).
using UnityEngine;

public class UnitControlMoveLine : MonoBehaviour
{
	public LineRenderer lineRender;

	NavMeshAgent m_Nav;

	public void setLineRender(NavMeshAgent nav, Color color)
	{
		m_Nav = nav;
		if (lineRender == null)
			lineRender = GetComponent<LineRenderer>();
		lineRender.SetColors(color, color);
		lineRender.SetVertexCount(2);
		Update();
	}

	void Update()
	{
		if (m_Nav == null || lineRender == null)
			return;
		lineRender.SetPosition(0, transform.position);
		lineRender.SetPosition(1, m_Nav.destination);
	}
}
