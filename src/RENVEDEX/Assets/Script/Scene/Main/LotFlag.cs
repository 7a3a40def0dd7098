/*
 * Holds a BaseScale reference and has no behaviour of its own.
 */
using UnityEngine;

public class LotFlag : MonoBehaviour
{
  public BaseScale _basescale;

  void Start()
  {

  }

  void Update()
  {

  }
}
