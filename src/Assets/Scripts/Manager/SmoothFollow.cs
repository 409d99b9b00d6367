/*
 * Each frame eases toward a point height above and distance behind (lower z) the target, closing
 * damping * deltaTime of the gap; without a target it stays put.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {

    public Transform target;
    private Vector3 wantedPosition;
    public float distance = 120.0f;
    public float height = 70.0f;
    public float damping = 5.0f;

    void Update()
    {
        if (target != null)
        {
            wantedPosition = target.position;

            wantedPosition.y += height;
            wantedPosition.z -= distance;
            transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * damping);
        }
    }

    public void setTarGet(Transform _target)
    {
        target = _target;
    }
}
