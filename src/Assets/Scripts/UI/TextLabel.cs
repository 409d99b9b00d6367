// Text label: wraps its text to maxWidth, measures it, and shows it through the object's TextMesh (rich-text tags kept).
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Rebuilds the shown string and its size whenever text or maxWidth is set, wrapping by an
/// estimated width: a character at or above U+1100 counts one glyph size, any other half.
/// </summary>
public class TextLabel : MonoBehaviour
{
	const int DefaultFontSize = 24;
	const float LineSpacing = 1.2f;
	static Regex tagRegex = new Regex("^</?(b|i|color|size)(=[^>]*)?>");

	string m_text = null;
	int m_nMaxWidth = 0;	// 0: no wrap
	float m_fWidth = 0f, m_fHeight = 0f;
	TextMesh m_mesh;

	public string text
	{
		get { return m_text; }
		set { m_text = value; refresh(); }
	}

	public int maxWidth
	{
		get { return m_nMaxWidth; }
		set { m_nMaxWidth = value; refresh(); }
	}

	public float GetWidthSize() { return m_fWidth; }
	public float GetHeightSize() { return m_fHeight; }

	void refresh()
	{
		if (m_mesh == null)
		{
			m_mesh = GetComponent<TextMesh>();
			if (m_mesh == null)
				m_mesh = gameObject.AddComponent<TextMesh>();
		}
		// glyph size: font size 24 (when fontSize is 0) times characterSize 0.1 gives 2.4
		float size = ((m_mesh.fontSize > 0) ? m_mesh.fontSize : DefaultFontSize) * m_mesh.characterSize;
		string src = (m_text != null) ? m_text : string.Empty;
		StringBuilder sb = new StringBuilder();
		float lineW = 0f;
		int lines = (src.Length > 0) ? 1 : 0;
		m_fWidth = 0f;
		for (int i = 0; i < src.Length; i++)
		{
			char c = src[i];
			if (c == '<')
			{
				// a known tag is copied whole at no width; any other '<' is measured as text
				Match m = tagRegex.Match(src.Substring(i));
				if (m.Success)
				{
					sb.Append(m.Value);
					i += m.Length - 1;
					continue;
				}
			}
			if (c == '\n')
			{
				sb.Append(c);
				lineW = 0f;
				lines++;
				continue;
			}
			float w = ((c >= 0x1100) ? 1f : 0.5f) * size;
			// lineW > 0 keeps a too-wide first character; at size 2.4 and maxWidth 3, "abc" wraps
			// before c (2.4 + 1.2 > 3)
			if (m_nMaxWidth > 0 && lineW > 0f && lineW + w > m_nMaxWidth)
			{
				sb.Append('\n');
				lineW = 0f;
				lines++;
				// the space that forces the break is dropped
				if (c == ' ')
					continue;
			}
			sb.Append(c);
			lineW += w;
			if (lineW > m_fWidth)
				m_fWidth = lineW;
		}
		// 3 lines at size 2.4: 3 * 2.4 * 1.2 = 8.64
		m_fHeight = lines * size * LineSpacing;
		m_mesh.text = sb.ToString();
	}
}
