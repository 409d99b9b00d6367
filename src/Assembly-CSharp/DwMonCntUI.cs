/*
 * A MonoBehaviour with empty Start and Update methods, so it does nothing at runtime.
 */
using UnityEngine;

public class DwMonCntUI : MonoBehaviour
{
    void Start()
    {
    }
	
	void Update ()
    {
	}
}
