/*
 * Instantiates a prefab under the given parent, resets its local position to zero and its scale to
 * one, and returns the new instance.
 */
using UnityEngine;

public class ObjectLib {

    public static GameObject CreateObj(GameObject _prefab , Transform _parent)
    {
        GameObject item = (GameObject)Object.Instantiate(_prefab);
        Transform parentTr = item.transform;
        parentTr.parent = _parent;
        parentTr.localPosition = Vector3.zero;
        parentTr.localScale = Vector3.one;

        return item;
    }

}
