// Attack motion data set on a unit prefab: special-attack movement, spawn point, ready effect and frames.
using UnityEngine;

public class AttackData : MonoBehaviour
{
	public SPAType spaType;
	public int spaStartFrame;
	public int spaEndFrame;
	public float spaMoveLen;
	public bool bSpaNavEnabled;

	public PosType atk_spawnPosType;
	public Transform atk_spwanPos;

	public ReadyEffectType readyEffectType;
	public string readyEffectName;
	public Transform readyEffectPos;

	public int readyEffectFrame;
	public int attackFrame;
}
