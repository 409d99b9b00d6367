/*
 * Pulses the object's scale between 110% and 90% of its starting scale, 0.3 seconds per step. Each
 * TransAni tween calls IconMove again when it finishes, until SetStop(true) cancels the tween and
 * restores the starting scale.
 */
using UnityEngine;

/// <summary>
/// 돋보기 움직이기.
/// </summary>
public class CurrsorSizeMove : MonoBehaviour {
	
	Vector3 DefaultSize = Vector3.zero;

	bool SmallBig = false;

	bool StopFlag = false;


	private void Start() {
		DefaultSize = transform.localScale;

		IconMove(null);
	}
	
	private void Update() {
	}

	public void SetStop(bool _stop) {
		if(StopFlag == _stop) {
			return;
		}

		StopFlag = _stop;

		if(StopFlag) {
			TransAni.DeleteTrans(gameObject);

			// Skips the restore if Start has not yet recorded the starting scale.
			if(DefaultSize != Vector3.zero) {
				transform.localScale = DefaultSize;
			}
		} else {
			IconMove(null);
		}
	}



	private void IconMove(Trans _trans) {
		if(StopFlag) {
			return;
		}

		SmallBig = !SmallBig;

		TransAni.Scale(gameObject).set(SmallBig ? DefaultSize * 1.1f : DefaultSize * 0.9f, 0.3f, IconMove);
	}
}
