using UnityEngine;

/// <summary>
/// 파티클 컬러 이펙트 칼라 변경 가능하도록.
/// </summary>
public class EffectColorChange : MonoBehaviour {

	public ParticleSystem[] ParticleList;

	private void Start() {
	
	}
	
	private void Update() {
	
	}

	/// <summary>
	/// 하위 파티클 이펙트들에 컬러 적용.
	/// </summary>
	/// <param name="_color">Color.</param>
	public void SetColor(Color _color) {
		// ParticleList and each entry must be assigned, or this throws a NullReferenceException.
		for(int i = 0; i < ParticleList.Length; i++) {
			ParticleList[i].startColor = _color;
		}
	}

}
