/*
 * Once a Clock object's timer is running, makes the object vanish and reappear at random intervals
 * by changing its z depth.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class HideAndSeek : MonoBehaviour
{
  public virtual IEnumerator Start()
  {
    var go = GameObject.Find("Clock");
    // With no object named Clock, there is no wait, and hiding starts after the two-second delay.
    if (go != null)
    {
      var clock = (Clock)go.GetComponent(typeof(Clock));
      // Polls once per second, so hiding can start up to a second after the timer begins.
      while (!clock.TimerActive)
      {
        yield return new WaitForSeconds(1.0f);
      }
    }
    yield return new WaitForSeconds(2.0f);
    do
    {
      yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 3.0f));
      Hide();
      yield return new WaitForSeconds(UnityEngine.Random.Range(2.0f, 4.0f));
      Show();
    } while (true);
  }
  
  void Hide()
  {
    var pos = transform.position;
    pos.z = -20.0f;
    transform.position = pos;
  }
  
  void Show()
  {
    var pos = transform.localPosition;
    pos.z = 0;
    transform.localPosition = pos;
  }
}
