/*
 * On Awake, sets each material's shader on m_render to the shader found under the same name, so
 * each material gets a fresh lookup by name.
 */
using UnityEngine;

public class ReAssignCustomShader : MonoBehaviour
{

    public Renderer m_render;

    // Use this for initialization
    void Awake()
    {
        if (m_render != null)
        {
            for (int i = 0; i < m_render.materials.Length; i++)
            {
                m_render.materials[i].shader = Shader.Find(m_render.materials[i].shader.name);
            }
        }

    }
}
