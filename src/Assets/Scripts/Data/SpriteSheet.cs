using UnityEngine;

// A map's animated sprite sheet; MapInfo turns it off (bOn) when the map leaves the screen.
public class SpriteSheet : MonoBehaviour
{
	public bool bOn = true;
}
