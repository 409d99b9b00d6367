/*
 * Switches to the scene at build index 1 once this component starts.
 */
using UnityEngine;

public class GALDAVIALogo : MonoBehaviour
{
  void Start()
  {
    UnityEngine.Application.LoadLevel(1);
  }
  void Update()
  {
  }
}
