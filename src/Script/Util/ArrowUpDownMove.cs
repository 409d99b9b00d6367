/*
 * Bobs this object back and forth along one axis around its starting local position, by tweening
 * to alternating offsets and handing IconMove itself to the tween as the callback.
 */
using UnityEngine;

public class ArrowUpDownMove : MonoBehaviour {

    private Vector3 DefaultSize;
    public bool UpDownFlag = false;

    public bool isUpDown = true;

    Vector3 MoveValue = Vector3.one;
    public float MoveLength = 15;

	void Start () {

        DefaultSize = transform.localPosition;
        MoveValue.x = !isUpDown ? MoveLength : 0;
        MoveValue.y = !isUpDown ? 0 : MoveLength;

        IconMove(null);
	}
	
	// Update is called once per frame
	void Update () {
	}

    private void IconMove(Trans _trans)
    {
        UpDownFlag = !UpDownFlag;

        // The first call flips the flag to true, so with vertical mode and MoveLength 15 it heads
        // to start y minus 15, then plus 15.
        var vector = DefaultSize + MoveValue * (UpDownFlag ? -1 : 1) ;
        TransAni.position(this.gameObject).set(vector, 0.3f, IconMove);
    }
}
