/*
 * Animates a clipped bar toward the share of Target still left after Completed. Start caches the
 * sprite, the width and the starting x. Each Update eases remaining toward Target - Completed,
 * shifts the sprite left by that fraction of its width, and clips the same fraction from its left
 * edge.
 */
using System;
using UnityEngine;

[Serializable]
public class ProgressBar : MonoBehaviour
{
  [NonSerialized] private static float SPEED = 3.0f;
  private float target = 1.0f;
  private float completed;
  private tk2dClippedSprite sprite;
  private float width;
  private float baseX;
  private float remaining;
  
  public virtual float Target
  {
    get
    {
      return target;
    }
    set
    {
      target = value;
    }
  }
  
  public virtual float Completed
  {
    get
    {
      return completed;
    }
    set
    {
      completed = value;
    }
  }
  
  public virtual void Start()
  {
    sprite = (tk2dClippedSprite)GetComponent(typeof(tk2dClippedSprite));
    width = renderer.bounds.size.x;
    baseX = transform.position.x;
    remaining = target - completed;
  }
  
  public virtual void Update()
  {
    // Closes about Time.deltaTime * 3 of the gap each frame, so changes to Completed animate
    // instead of jumping.
    remaining = Mathf.Lerp(remaining, target - completed, Time.deltaTime * SPEED);
    var pos = transform.position;
    // With Target 10 and Completed 4, remaining tends to 6, so the bar moves 0.6 widths left and
    // the clip starts at 0.6; Target must be nonzero.
    pos.x = baseX - (remaining / target) * width;
    transform.position = pos;
    var clipRect = sprite.ClipRect;
    clipRect.x = remaining / target;
    sprite.ClipRect = clipRect;
  }
}
