// Stand-in for 2D Toolkit (tk2d): sprites, sliced/clipped sprites, sprite from texture, text mesh and camera; values set on them are kept.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionSize
{
	public static tk2dSpriteCollectionSize ForTk2dCamera() { return new tk2dSpriteCollectionSize(); }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, MiddleCenter }
	static List<string> spriteNames = new List<string>();
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id < 0) { id = spriteNames.Count; spriteNames.Add(name); }
		return id;
	}
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public void SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor, Transform parent) { this.texture = texture; }
	public void Clear() { texture = null; }
	public void ForceBuild() { }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	/// <summary>
	/// Commit builds nothing in this stub; in 2D Toolkit it rebuilds the text mesh so that changed
	/// text, colour or scale show.
	/// </summary>
	public void Commit() { }
}

public class tk2dCamera : MonoBehaviour
{
	public float ZoomFactor = 1f;
}
