/*
 * Pops the object in and out horizontally once: after startDelay, it grows its x scale from 0 to
 * 1, holds it for half a second, then shrinks it back to 0.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ReadyCounter : MonoBehaviour
{
  public float startDelay;
  
  public virtual IEnumerator Start()
  {
    SetScaleX(0);
    yield return new WaitForSeconds(startDelay);
    while (transform.localScale.x < 1.0f)
    {
      // At 4 units per second, each phase lasts about a quarter second, and the overshoot is
      // clamped right after the loop.
      SetScaleX(transform.localScale.x + Time.deltaTime * 4);
      yield return null;
    }
    SetScaleX(1.0f);
    yield return new WaitForSeconds(0.5f);
    while (transform.localScale.x > 0)
    {
      SetScaleX(transform.localScale.x - Time.deltaTime * 4);
      yield return null;
    }
    SetScaleX(0);
  }
  
  void SetScaleX(float x)
  {
    var scale = transform.localScale;
    scale.x = x;
    transform.localScale = scale;
  }
}
