/*
 * Prepares the sprite blocks under this object when it wakes. Each child with a tk2dSprite is
 * renamed after its sprite, flattened to z 0 and snapped to whole world x and y. The block then
 * loses its own children, its Inventory and its BoxCollider. When a gameManager is assigned, each
 * block also adds to the matching inventory counts and to the manager's Total. Without one, all
 * sprites switch to their plan versions.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ConvertToPlan : MonoBehaviour
{
	public GameManager gameManager;

	private GameObject inventoryParent;

	public virtual void Awake()
	{
		Transform child = null;
		tk2dSprite sprite = null;
		inventoryParent = GameObject.Find("Inventory");
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			child = (Transform)current;
			sprite = (tk2dSprite)child.GetComponent(typeof(tk2dSprite));
			UnityRuntimeServices.Update(enumerator, child);
			if (sprite != null)
			{
				// Renaming after the sprite lets blocks be found by sprite name.
				child.name = sprite.CurrentSprite.name;
				UnityRuntimeServices.Update(enumerator, child);
				Vector3 localPosition = child.localPosition;
				localPosition.z = 0f;
				child.localPosition = localPosition;
				UnityRuntimeServices.Update(enumerator, child);
				Vector3 position = child.position;
				position.x = Mathf.RoundToInt(child.position.x);
				child.position = position;
				UnityRuntimeServices.Update(enumerator, child);
				position = child.position;
				position.y = Mathf.RoundToInt(child.position.y);
				child.position = position;
				UnityRuntimeServices.Update(enumerator, child);
				// Counting happens before the block's components are stripped. With no manager,
				// nothing is counted.
				if (gameManager != null)
				{
					UpdateInventory(sprite.CurrentSprite.name);
				}
				DisableChildComponents(child);
				UnityRuntimeServices.Update(enumerator, child);
			}
		}
		if (gameManager == null)
		{
			ChangeToPlan();
		}
	}

	private void UpdateInventory(string spriteName)
	{
		Transform child = null;
		tk2dSprite sprite = null;
		Inventory inventory = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(inventoryParent.transform);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			child = (Transform)current;
			sprite = (tk2dSprite)child.GetComponent(typeof(tk2dSprite));
			UnityRuntimeServices.Update(enumerator, child);
			// Inventory entries match by sprite name. Every entry with the same name gains one,
			// and Total gains one for each match.
			if (sprite == null || sprite.CurrentSprite.name != spriteName)
			{
				continue;
			}
			inventory = (Inventory)child.GetComponent(typeof(Inventory));
			UnityRuntimeServices.Update(enumerator, child);
			inventory.Count++;
			gameManager.Total++;
		}
	}

	private void DisableChildComponents(Transform block)
	{
		Transform child = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(block);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			child = (Transform)current;
			// Unity's Destroy takes effect at the end of the frame, so the child list stays intact
			// while it is being enumerated.
			Destroy(child.gameObject);
			UnityRuntimeServices.Update(enumerator, child);
		}
		Destroy(block.GetComponent(typeof(Inventory)));
		Destroy(block.GetComponent(typeof(BoxCollider)));
	}

	public virtual void ChangeToPlan()
	{
		Transform child = null;
		tk2dSprite sprite = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			child = (Transform)current;
			sprite = (tk2dSprite)child.GetComponent(typeof(tk2dSprite));
			UnityRuntimeServices.Update(enumerator, child);
			if (sprite != null)
			{
				// The sprite collection needs a sprite with the same name plus the suffix "_plan".
				sprite.SetSprite(sprite.CurrentSprite.name + "_plan");
			}
		}
	}
}
