/*
 * After an optional delay, eases the object from where it stood at Awake toward a local stop
 * point. It starts automatically unless scrollOnStart is cleared, and DoScroll is public so it can
 * run again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Scroll : MonoBehaviour
{
  public float delay;
  public float speed;
  public Vector3 stop = new Vector3();
  public Vector3 start = new Vector3();
  public bool scrollOnStart = true;
  
  public virtual void Awake()
  {
    // Captured in Awake, before any Start runs, so the start point is the scene placement.
    start = transform.position;
  }
  
  public virtual void Start()
  {
    if (scrollOnStart)
    {
      StartCoroutine(DoScroll());
    }
  }
  
  public virtual IEnumerator DoScroll()
  {
    // Resets to the saved start, so each run replays from the same place.
    transform.position = start;
    yield return new WaitForSeconds(delay);
    // Stop is a local target: the loop moves and tests local position.
    while (transform.localPosition != stop)
    {
      // speed is the share of the remaining gap closed per second, so the motion slows as it nears
      // stop.
      transform.localPosition = Vector3.Lerp(transform.localPosition, stop, speed * Time.deltaTime);
      yield return null;
    }
  }
}
