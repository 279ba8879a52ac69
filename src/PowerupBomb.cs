/*
 * Implements a bomb power-up: the player drags its icon over a block and releases to destroy that
 * block, which spends one bomb from the GameManager count. Start waits for the clock timer,
 * removes the icon when no bombs are left, and records the icon and guide-line positions. Update
 * starts DoBomb on a click that hits the icon. DoBomb pauses the clock while the icon follows the
 * mouse, then calls DestroyBlock and ResetBombIcon. The Design area is searched before the
 * PlayField, and a block taken from Design also removes one same-named inventory item.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class PowerupBomb : MonoBehaviour
{
  public Transform targetHorizontal;
  public Transform targetVertical;
  private GameManager gameManager;
  private Clock clock;
  /// <summary>
  /// Icon position to glide back to after a drop.
  /// </summary>
  private Vector3 initPos = new Vector3();
  /// <summary>
  /// The horizontal guide keeps this x and the vertical guide keeps targetVerticalY; only the other
  /// axis of each guide follows the icon.
  /// </summary>
  private float targetHorizontalX;
  private float targetVerticalY;
  
  public virtual IEnumerator Start()
  {
    clock = (Clock)GameObject.Find("Clock").GetComponent(typeof(Clock));
    while (!clock.TimerActive)
    {
      yield return null;
    }
    gameManager = (GameManager)GameObject.Find("GameManager").GetComponent(typeof(GameManager));
    if (gameManager.powerupsBomb == 0)
    {
      gameObject.SetActive(false);
      Destroy(this);
    }
    initPos.x = transform.position.x;
    initPos.y = transform.position.y;
    initPos.z = transform.position.z;
    targetHorizontalX = targetHorizontal.position.x;
    targetVerticalY = targetVertical.position.y;
  }
  
  public virtual void Update()
  {
    var ray = new Ray();
    var hit = new RaycastHit();
    // Clicks are ignored while the timer is stopped, and DoBomb stops it, so a second drag cannot
    // start while one is running.
    if (clock.TimerActive && Input.GetMouseButtonDown(0))
    {
      ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      if (Physics.Raycast(ray, out hit) && hit.transform == transform)
      {
        StartCoroutine(DoBomb());
      }
    }
  }
  
  IEnumerator DoBomb()
  {
    var ray = new Ray();
    var x = 0f;
    var y = 0f;
    targetHorizontal.gameObject.SetActive(true);
    targetVertical.gameObject.SetActive(true);
    clock.TimerActive = false;
    while (Input.GetMouseButton(0))
    {
      ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      // Snaps the icon to whole units: a ray origin of (3.4, -1.6) puts the icon at (3, -2), the
      // horizontal guide at y -2.5 and the vertical guide at x 2.5.
      x = Mathf.Round(ray.origin.x);
      y = Mathf.Round(ray.origin.y);
      var pos = transform.position;
      pos.x = x;
      pos.y = y;
      transform.position = pos;
      var horizontalPos = targetHorizontal.position;
      horizontalPos.x = targetHorizontalX;
      horizontalPos.y = y - 0.5f;
      targetHorizontal.position = horizontalPos;
      var verticalPos = targetVertical.position;
      verticalPos.x = x - 0.5f;
      verticalPos.y = targetVerticalY;
      targetVertical.position = verticalPos;
      yield return null;
    }
    // Releasing over empty space destroys nothing and spends no bomb.
    DestroyBlock();
    StartCoroutine(ResetBombIcon());
    targetHorizontal.gameObject.SetActive(false);
    targetVertical.gameObject.SetActive(false);
    clock.TimerActive = true;
  }
  
  void DestroyBlock()
  {
    var block = GetBlockInArea("Design");
    if (block != null)
    {
      RemoveBlockFromInventory(block);
      Destroy(block.gameObject);
      gameManager.powerupsBomb -= 1;
    }
    else
    {
      block = GetBlockInArea("PlayField");
      if (block != null)
      {
        Destroy(block.gameObject);
        gameManager.powerupsBomb -= 1;
      }
    }
  }
  
  /// <summary>
  /// Treats each child's position as its lower-left corner and its renderer bounds as its size. The
  /// strict comparisons exclude points on an edge, and the first matching child in hierarchy order
  /// is returned.
  /// </summary>
  Transform GetBlockInArea(string name)
  {
    var area = GameObject.Find(name).transform;
    foreach (Transform block in area)
    {
      if (block.position.x < transform.position.x && block.position.y < transform.position.y && block.position.x + block.renderer.bounds.size.x > transform.position.x && block.position.y + block.renderer.bounds.size.y > transform.position.y)
      {
        return block;
      }
    }
    return null;
  }
  
  IEnumerator ResetBombIcon()
  {
    // This check runs after DestroyBlock has decremented the count, so using the last bomb hides
    // the icon by zero scale instead of sending it home.
    if (gameManager.powerupsBomb > 0)
    {
      // Lerp closes a share of the gap each frame, so the loop ends once the position compares
      // equal within Unity's Vector3 tolerance.
      while (transform.position != initPos)
      {
        transform.position = Vector3.Lerp(transform.position, initPos, Time.deltaTime * 5);
        yield return null;
      }
    }
    else
    {
      var scale = transform.localScale;
      scale.x = 0;
      scale.y = 0;
      transform.localScale = scale;
    }
  }
  
  void RemoveBlockFromInventory(Transform block)
  {
    var inventory = GameObject.Find("Inventory").transform;
    foreach (Transform inventoryBlock in inventory)
    {
      // Matches by name, which works because Inventory names every copy after its sprite; only the
      // first match is removed.
      if (inventoryBlock.name == block.name)
      {
        Destroy(inventoryBlock.gameObject);
        gameManager.Total -= 1;
        break;
      }
    }
  }
}
