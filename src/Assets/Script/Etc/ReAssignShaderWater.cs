/*
 * When started, sets the material's shader to one found by name.
 */
using UnityEngine;

public class ReAssignShaderWater : MonoBehaviour {

	public Material	 m_material;
	void Start () {
		m_material.shader = Shader.Find("Cartoon FX/Demo/Water Wiggle");
	}
}
