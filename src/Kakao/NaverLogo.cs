/*
 * Loads scene index 1 as soon as the object starts; Update does nothing.
 */
using UnityEngine;

public class KakaoLogo : MonoBehaviour
{
  void Start()
  {

    UnityEngine.Application.LoadLevel(1);
  }
  void Update()
  {
  }
}
