/*
 * Over two seconds, slides the object from its starting local x to the mirrored x on the other
 * side of the parent's origin, then disables itself.
 */
using System;
using UnityEngine;

[Serializable]
public class ReadyFrame : MonoBehaviour
{
  private float startX;
  private float endX;
  private float totalTime;
  private float timer;
  
  public virtual void Start()
  {
    startX = transform.localPosition.x;
    endX = -transform.localPosition.x;
    totalTime = 2.0f;
    timer = totalTime;
  }
  
  public virtual void Update()
  {
    // Linear blend of the two ends: with startX -5, at timer 1 the x is -2.5 + 2.5 = 0.
    var startShare = startX * timer / totalTime;
    var endShare = endX * (totalTime - timer) / totalTime;
    var pos = transform.localPosition;
    pos.x = startShare + endShare;
    transform.localPosition = pos;
    timer -= Time.deltaTime;
    if (timer < 0)
    {
      enabled = false;
    }
  }
}
