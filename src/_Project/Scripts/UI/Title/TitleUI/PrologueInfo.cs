// On the character-select scene object (Charactor1 bundle): its heal ring effects, one per choice, and its animation.
using UnityEngine;

public class PrologueInfo : MonoBehaviour
{
	public GameObject[] HealRingEff;
	public Animation ani;
}
