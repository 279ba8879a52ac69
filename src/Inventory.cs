/*
 * Turns one inventory item into a stack of Count copies when the scene starts. Start names the
 * object after its current sprite and clones it Count - 1 times under the same parent. It shrinks
 * every copy's box collider and stores each copy's world position in its position field. It then
 * disables itself and each clone, so the setup runs only once.
 */
using System;
using UnityEngine;

[Serializable]
public class Inventory : MonoBehaviour
{
  public Vector3 position = new Vector3();
  private int count;
  
  public virtual int Count
  {
    get
    {
      return count;
    }
    set
    {
      count = value;
    }
  }
  
  public virtual void Start()
  {
    var sprite = (tk2dSprite)GetComponent(typeof(tk2dSprite));
    if (sprite != null)
    {
      name = sprite.CurrentSprite.name;
    }
    // With Count 3, this makes two clones, at z + 0.05 and z + 0.10; Count 0 or 1 makes none.
    for (var counter = 0; counter < count - 1; ++counter)
    {
      var clone = (GameObject)Instantiate(gameObject, transform.position, transform.rotation);
      clone.transform.parent = transform.parent;
      var clonePos = clone.transform.position;
      clonePos.z += 0.05f * (counter + 1);
      clone.transform.position = clonePos;
      clone.name = name;
      ReduceColliderSize(clone);
      // Runs after the z shift, so the recorded position includes each clone's stacking offset.
      SetPosition(clone);
      ((Inventory)clone.GetComponent(typeof(Inventory))).enabled = false;
    }
    ReduceColliderSize(gameObject);
    SetPosition(gameObject);
    enabled = false;
  }
  
  void ReduceColliderSize(GameObject go)
  {
    var col = (BoxCollider)go.GetComponent(typeof(BoxCollider));
    var size = col.size;
    // Bounds come from this component's own renderer, so every copy gets a collider 0.25 smaller
    // on each axis than the original's drawn size.
    size.x = renderer.bounds.size.x - 0.25f;
    size.y = renderer.bounds.size.y - 0.25f;
    col.size = size;
  }
  
  void SetPosition(GameObject go)
  {
    var inventory = (Inventory)go.GetComponent(typeof(Inventory));
    inventory.position.x = go.transform.position.x;
    inventory.position.y = go.transform.position.y;
    inventory.position.z = go.transform.position.z;
  }
}
