// On a unit model: swaps its renderers' material for the buff look (DragonBossComponent) and back.
using UnityEngine;

public class UnitTextureChange : MonoBehaviour
{
	public Material changeMaterial;

	Renderer[] m_renderers = null;
	Material[] m_oriMaterials = null;

	public void setChangeTexture()
	{
		if (m_renderers == null)
		{
			m_renderers = GetComponentsInChildren<Renderer>();
			m_oriMaterials = new Material[m_renderers.Length];
			for (int i = 0; i < m_renderers.Length; i++)
				m_oriMaterials[i] = m_renderers[i].material;
		}
		for (int i = 0; i < m_renderers.Length; i++)
			m_renderers[i].material = changeMaterial;
	}

	public void resetTexture()
	{
		if (m_renderers == null)
			return;
		for (int i = 0; i < m_renderers.Length; i++)
			m_renderers[i].material = m_oriMaterials[i];
	}
}
