using UnityEngine;

public class ReAssignOutLine2Shader : MonoBehaviour {

    public SkinnedMeshRenderer m_Renderer;

    void Start()
    {
        m_Renderer.material.shader = Shader.Find("Toon/Basic Outline2");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
