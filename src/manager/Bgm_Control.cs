// On a BGM prefab: its music source, whose volume SoundManager sets.
using UnityEngine;

public class Bgm_Control : MonoBehaviour
{
	public AudioSource bgmAudio;

	public void setVolume(float _volume)
	{
		bgmAudio.volume = _volume;
	}
}
