/*
 * Lets the player hold the mouse on this object to see the level behind the overlays. A click that
 * hits it pushes the open dialog, the level blanker and the in-game menu to z 40, and releasing
 * the button puts each back at the z it had. Update detects the click by raycast, Peek does the
 * move and the restore, and SetZ changes only world z.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class PeekAtLevel : MonoBehaviour
{
  public virtual void Update()
  {
    var ray = new Ray();
    var hit = new RaycastHit();
    if (Input.GetMouseButtonDown(0))
    {
      ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      if (Physics.Raycast(ray, out hit) && hit.transform == transform)
      {
        StartCoroutine(Peek());
      }
    }
  }
  
  IEnumerator Peek()
  {
    Transform dialog = null;
    Transform levelBlanker = null;
    Transform inGameMenu = null;
    // The dialog is the first one found among LevelSuccess, LevelFail and PauseMenu; one of them
    // must exist, because its z is read below.
    if (GameObject.Find("LevelSuccess") != null)
    {
      dialog = GameObject.Find("LevelSuccess").transform;
    }
    else
    {
      if (GameObject.Find("LevelFail") != null)
      {
        dialog = GameObject.Find("LevelFail").transform;
      }
      else
      {
        if (GameObject.Find("PauseMenu") != null)
        {
          dialog = GameObject.Find("PauseMenu").transform;
        }
      }
    }
    levelBlanker = GameObject.Find("LevelBlanker").transform;
    inGameMenu = GameObject.Find("InGameMenu").transform;
    // The depths are saved before the move, so the restore returns each object exactly where it
    // was.
    var dialogPosZ = dialog.position.z;
    var levelBlankerPosZ = levelBlanker.position.z;
    var inGameMenuPosZ = inGameMenu.position.z;
    SetZ(dialog, 40);
    SetZ(levelBlanker, 40);
    SetZ(inGameMenu, 40);
    // Waits frame by frame while the button is held, then restores the saved depths.
    while (Input.GetMouseButton(0))
    {
      yield return typeof(UnityEngine.WaitForFixedUpdate);
    }
    SetZ(dialog, dialogPosZ);
    SetZ(levelBlanker, levelBlankerPosZ);
    SetZ(inGameMenu, inGameMenuPosZ);
  }
  
  static void SetZ(Transform target, float z)
  {
    var pos = target.position;
    pos.z = z;
    target.position = pos;
  }
}
