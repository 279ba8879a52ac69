/*
 * Runs a repeating pulse on the object. After a start delay that depends on its local x, it grows
 * its x and y scale from 0 to 1 and back, then waits four seconds, and repeats. Start puts the
 * object at the resting depth with zero scale and launches MainLoop, which times the cycle and
 * calls Highlight each round. Highlight moves the object to the opposite depth while it pulses and
 * back afterwards, and uses growing only as its phase switch.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GridHighlight : MonoBehaviour
{
  /// <summary>
  /// Scale change per second: at 0.5, each grow or shrink phase takes about two seconds.
  /// </summary>
  [NonSerialized] private static float SPEED = 0.5f;
  /// <summary>
  /// Depth offset: the object sits at +Z_RANGE while resting and at -Z_RANGE while pulsing.
  /// </summary>
  [NonSerialized] private static float Z_RANGE = 0.1f;
  private bool growing;
  
  public virtual void Start()
  {
    var pos = transform.localPosition;
    pos.z = Z_RANGE;
    transform.localPosition = pos;
    var scale = transform.localScale;
    scale.x = 0;
    scale.y = 0;
    transform.localScale = scale;
    StartCoroutine(MainLoop());
  }
  
  IEnumerator MainLoop()
  {
    // Staggers the first pulse by local x: x = 0 waits 6 s, x = 11 waits 7 s and x = -11 waits 5
    // s.
    float period = (11 + transform.localPosition.x) / 11 + 5;
    yield return new WaitForSeconds(period);
    do
    {
      yield return StartCoroutine(Highlight());
      yield return new WaitForSeconds(4.0f);
    } while (true);
  }
  
  IEnumerator Highlight()
  {
    var pos = transform.localPosition;
    pos.z = -Z_RANGE;
    transform.localPosition = pos;
    var scale = transform.localScale;
    scale.x = 0;
    scale.y = 0;
    transform.localScale = scale;
    growing = true;
    while (growing)
    {
      scale = transform.localScale;
      scale.x += SPEED * Time.deltaTime;
      scale.y += SPEED * Time.deltaTime;
      transform.localScale = scale;
      // Clamping to exactly 1 before flipping growing makes the shrink phase start from a known
      // size.
      if (transform.localScale.x >= 1.0f)
      {
        scale = transform.localScale;
        scale.x = 1.0f;
        scale.y = 1.0f;
        transform.localScale = scale;
        growing = false;
      }
      yield return null;
    }
    while (!growing)
    {
      scale = transform.localScale;
      scale.x -= SPEED * Time.deltaTime;
      scale.y -= SPEED * Time.deltaTime;
      transform.localScale = scale;
      if (transform.localScale.x <= 0)
      {
        scale = transform.localScale;
        scale.x = 0;
        scale.y = 0;
        transform.localScale = scale;
        growing = true;
      }
      yield return null;
    }
    // Once the scale is back to zero, restores the resting depth that Start set.
    pos = transform.localPosition;
    pos.z = Z_RANGE;
    transform.localPosition = pos;
  }
}
