// World map mark on the selected stage: normal or boss look, coloured by the map's attribute.
using UnityEngine;

public class StageEffect : MonoBehaviour
{
	public GameObject normalEffect;
	public GameObject bossEffect;
	public EffectColor effectColor;

	public void set_Stage(StageType _type, Att _att, Vector3 _pos)
	{
		transform.position = _pos;
		bool bBoss = (_type == StageType.Boss || _type == StageType.WorldBoss);
		normalEffect.SetActive(!bBoss);
		bossEffect.SetActive(bBoss);
		effectColor.change_EffectColor(EffectManager.instance.get_EffectAttColor(_att));
	}
}
