using UnityEngine;

public class ReAssignOutLineShader : MonoBehaviour {

    public SkinnedMeshRenderer m_Renderer;

    void Start()
    {
        m_Renderer.material.shader = Shader.Find("Toon/Basic Outline");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
