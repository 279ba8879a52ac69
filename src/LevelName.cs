/*
 * Shows "Chapter C Level L" from the loaded scene name, whose second and third dot-separated
 * fields must be integers.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelName : MonoBehaviour
{
  public virtual void Start()
  {
    var levelNameSplit = Application.loadedLevelName.Split('.');
    var chapter = int.Parse(levelNameSplit[1]);
    var level = int.Parse(levelNameSplit[2]);
    ((tk2dTextMesh)GetComponent(typeof(tk2dTextMesh))).text = "Chapter " + chapter + " Level " + level;
  }
}
