// A pooled damage number (EffectManager): shown at the hit, rises, then goes back to the pool by deactivating.
using UnityEngine;

public class DamageNumControl : MonoBehaviour
{
	const float ShowTime = 0.8f;
	const float RiseSpeed = 2f;

	public TextMesh damageText;
	public GameObject criObj;		// critical hit mark
	public GameObject sangsungObj;	// attribute advantage mark

	float m_fTime = 0f;

	public void setDamage(Vector3 _pos, DamageEffType _type, Att _attackerAtt, int _damage, bool _bSangsung)
	{
		gameObject.SetActive(true);
		transform.position = _pos;
		m_fTime = 0f;

		damageText.text = _damage.ToString();
		damageText.color = (_type == DamageEffType.Cri) ? Color.yellow : ((_type == DamageEffType.Poison) ? new Color(0f, 1f, 0f) : Color.white);
		criObj.SetActive(_type == DamageEffType.Cri);
		sangsungObj.SetActive(_bSangsung);
	}

	void Update()
	{
		m_fTime += Time.deltaTime;
		transform.position += Vector3.up * RiseSpeed * Time.deltaTime;
		if (m_fTime >= ShowTime)
			gameObject.SetActive(false);
	}
}
