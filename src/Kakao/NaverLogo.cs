/*
 * Loads the scene at build index 1 as soon as this component starts.
 */
using UnityEngine;

public class NaverLogo : MonoBehaviour
{
  void Start()
  {

    UnityEngine.Application.LoadLevel(1);
  }
  void Update()
  {
  }
}
