/*
 * On Start, replaces the material's shader with one found by name.
 */
using UnityEngine;

public class ReAssignShader : MonoBehaviour {
	public Material	 m_material;
	void Start () {
		m_material.shader = Shader.Find("Custom/GlowShader");
	}
}
