/*
 * Counts frames and shows the tally on child Count's text mesh each time more than interval
 * seconds pass.
 */
using System;
using UnityEngine;

[Serializable]
public class FPSCounter : MonoBehaviour
{
	public float interval;
	private int count;
	private float timer;
	private tk2dTextMesh textMesh;
	public virtual void Start()
	{
		textMesh = (tk2dTextMesh)transform.FindChild("Count").GetComponent(typeof(tk2dTextMesh));
	}
	public virtual void Update()
	{
		timer = timer + Time.deltaTime;
		count = count + 1;
		if (timer > interval)
		{
			// This is frames per interval, so it reads as frames per second only when interval is
			// 1.
			textMesh.text = count.ToString();
			timer = 0;
			count = 0;
		}
	}
}
