/*
 * A left click whose ray hits this object marks the current level Complete in PlayerPrefs and
 * loads MissionMap.
 */
using System;
using UnityEngine;

[Serializable]
public class TrainingComplete : MonoBehaviour
{
	public virtual void Update()
	{
		Ray ray = new Ray();
		RaycastHit hitInfo = new RaycastHit();
		if (Input.GetMouseButtonDown(0))
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Only the nearest hit counts, so a collider in front of this object blocks the click.
			if (Physics.Raycast(ray, out hitInfo) && hitInfo.transform == transform)
			{
				PlayerPrefs.SetString("Game/" + Application.loadedLevelName + "/State", "Complete");
				Application.LoadLevel("MissionMap");
			}
		}
	}
}
