/*
 * On Start, swaps the material's shader for one looked up by name.
 */
using UnityEngine;

public class ReAssignShaderMapEffect : MonoBehaviour {
	public Material m_material;
	void Start(){
m_material.shader = Shader.Find("_Uv_ani_alpha");
	}
}
