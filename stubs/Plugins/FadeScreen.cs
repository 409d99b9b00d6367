// Stand-in for the screen-fade script (FadeScreen.StartAlphaFade): a full-screen colour fade is drawing only, and nothing is drawn here.
using UnityEngine;

public static class FadeScreen
{
	public static void StartAlphaFade(Color color, bool isFadeIn, float duration) { }
}
