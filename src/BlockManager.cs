/*
 * Lets the player drag blocks around a whole-unit grid with the mouse or touch. MainLoop waits for
 * the Clock's timer unless clocklessOperation is set, then raycasts each new press and passes a
 * hit "Block" to MoveBlock. MoveBlock steps the block one unit at a time toward the pointer, stops
 * at cells that PositionIsVacant finds occupied, and clamps it to the play area. On release,
 * PostProcess sends blocks in the inventory strip home, or scores and locks a block whose position
 * and name match a Design cell. The fields target, size, count and shred are shared state between
 * these coroutines.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockManager : MonoBehaviour
{
    public bool clocklessOperation;
    
    /// <summary>
    /// Never assigned, so it stays 0 and dropped blocks rest at z 0.
    /// </summary>
    [System.NonSerialized]
    private static float STOP_Z_INDEX;
    
    /// <summary>
    /// Positions with x below 8 count as the inventory strip, where no collision probing happens
    /// and blocks are sent home.
    /// </summary>
    [System.NonSerialized]
    private static float INVENTORY_WIDTH = 8;
    /// <summary>
    /// The play area is 32 by 18 units. CheckBounds keeps the block's lower-left corner inside it.
    /// </summary>
    [System.NonSerialized]
    private static float BOUNDS_X = 32;
    [System.NonSerialized]
    private static float BOUNDS_Y = 18;
    /// <summary>
    /// A dragged block is pulled to z -1 so it sits in front. Scored blocks are pushed back to z
    /// 10.
    /// </summary>
    [System.NonSerialized]
    private static float DRAG_Z_INDEX = -1;
    [System.NonSerialized]
    private static float SCORE_Z_INDEX = 10;
    
    private GameManager gameManager;
    /// <summary>
    /// This is the grab point's offset from the block origin, so the block keeps its position
    /// relative to the pointer instead of jumping onto it.
    /// </summary>
    private Vector3 touchOffset;
    private Transform target;
    private Clock clock;
    private float sizeX;
    private float sizeY;
    private int countX;
    private int countY;
    /// <summary>
    /// Set by PositionIsVacant when a probe meets a spinning Shredder. It stops the stepping loops
    /// and ends the drag, and is cleared at the start of each drag.
    /// </summary>
    private bool shred;
    
    public IEnumerator Start()
    {
        yield return null;
        
        gameManager= (GameManager) GetComponent(typeof(GameManager));
        StartCoroutine(MainLoop());
    }
    
    private IEnumerator MainLoop() {
        
        if (!clocklessOperation)
        {
            // Polls every frame until an object named Clock appears.
            while (GameObject.Find("Clock") == null) {
                yield return null;
            }
                
            clock = (Clock) GameObject.Find("Clock").GetComponent(typeof(Clock));
        }
		while (true) {
		    
		    Ray ray = new Ray();
		    RaycastHit hit = new RaycastHit();
		    int touchId;
		    
		    while (!clocklessOperation && !clock.TimerActive) {
		        yield return null;
	        }
	        
	        touchId = GetTouchId();
	        // A mouse click counts only when no touch began this frame. A new touch takes
	        // priority.
	        if (touchId == -1 && Input.GetMouseButtonDown(0) || 
		        touchId != -1)
		    {
			    ray = Camera.main.ScreenPointToRay(GetTouchPosition(touchId));
			    if(Physics.Raycast(ray, out hit) && 
			        hit.transform.tag == "Block")
			    {
					target = hit.transform;
					// The block is reparented under PlayField while dragged. MoveToInitPosition
					// puts it back under Inventory.
					target.parent = GameObject.Find("PlayField").transform;
					
					touchOffset.x =  target.position.x - hit.point.x;
					touchOffset.y =  target.position.y - hit.point.y;
					
					StoreBounds();
					
					// Move block loop
					yield return StartCoroutine(MoveBlock(touchId));
			    }
		    }
		    yield return null;
		}
    }
    
    private int GetTouchId()
    {
        // Returns the fingerId of the first touch that began this frame, or -1 if none did.
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    return touch.fingerId;
                }
            }
        }
        
        return -1;
    }
    
    private Vector3 GetTouchPosition(int touchId)
    {
        Vector3 position = Vector3.zero;
        if (touchId != -1)
        {
            // If the finger is no longer present, the zero vector is returned.
            for (int i = 0, count = Input.touches.Length; i < count; i++)
            {
                if (Input.touches[i].fingerId == touchId)
                {
                    position.x = Input.touches[i].position.x;
                    position.y = Input.touches[i].position.y;
                }
            }
        }else
        {
            position.x = Input.mousePosition.x;
            position.y = Input.mousePosition.y;
        }
        
        return position;
    }
    
    private void StoreBounds()
    {
        sizeX = target.renderer.bounds.size.x;
        sizeY = target.renderer.bounds.size.y;
        // Sizes are rounded to whole cell counts for the probes. Example: a 2 by 1 block gives
        // countX 2 and countY 1.
        countX = Mathf.RoundToInt (sizeX);
        countY = Mathf.RoundToInt (sizeY);
    }

    private IEnumerator MoveBlock(int touchId)
    {
        Ray ray = new Ray();
        Vector3 targetPos = new Vector3();
        Vector3 newPos = new Vector3();
        Vector3 touchPos = new Vector3();
        Vector3 position;
        
        bool doMove = true;
        
		yield return null;
        position = target.position;
        position.z = DRAG_Z_INDEX;
        target.position = position;
        shred = false;
		while (doMove) {
		    
	        // A touch drag lasts while its finger is still listed. A mouse drag lasts while button
	        // 0 is held.
	        if (touchId != -1)
	        {
	            doMove = false;
	            foreach (Touch touch in Input.touches)
	            {
	                if (touch.fingerId == touchId)
	                {
		                touchPos.x = touch.position.x;
		                touchPos.y = touch.position.y;
		                doMove = true;
		            }
	            }
	        }else
	        {
	            doMove = Input.GetMouseButton(0);
                touchPos.x = Input.mousePosition.x;
                touchPos.y = Input.mousePosition.y;
	        }
            ray = Camera.main.ScreenPointToRay(touchPos);
            
			// The wanted cell is the pointer ray's origin plus the grab offset, rounded to whole
			// units.
			targetPos.x = Mathf.Round(ray.origin.x + touchOffset.x);
			targetPos.y = Mathf.Round(ray.origin.y + touchOffset.y);
			
			newPos.x = Mathf.Round(target.position.x);
			newPos.y = Mathf.Round(target.position.y);
			
            // Moving one unit at a time means a block cannot pass through an occupied cell. At the
            // first blocked cell it steps back and stops. X is resolved before y.
            while (!shred && newPos.x < targetPos.x)
	        {
				newPos.x += 1;
                if (!PositionIsVacant(newPos))
                {
                    newPos.x -= 1;
                    break;
                }
            }
            while (!shred && newPos.x > targetPos.x)
	        {
				newPos.x -= 1;
                if (!PositionIsVacant(newPos))
                {
                    newPos.x  += 1;
                    break;
                }
            }

            while (!shred && newPos.y < targetPos.y)
	        {
				newPos.y += 1;
                if (!PositionIsVacant(newPos))
                {
                    newPos.y -= 1;
                    break;
                }
            }
            while (!shred && newPos.y > targetPos.y)
	        {
				newPos.y -= 1;
                if (!PositionIsVacant(newPos))
                {
                    newPos.y += 1;
                    break;
                }
            }
            
	        position = target.position;
	        position.x = newPos.x;
	        position.y = newPos.y;
	        target.position = position;

            // Clamping runs after the stepping, so the block can briefly probe cells outside the
            // area.
            CheckBounds();

            if (shred)
            {
                yield return StartCoroutine(MoveToInitPosition());
                // The break still reaches the z reset and PostProcess below.
                break;
            }

			yield return null;
		}
        position = target.position;
        position.z = STOP_Z_INDEX;
        target.position = position;
        yield return StartCoroutine(PostProcess());
    }
    
    /// <summary>
    /// Builds probe points around the block's perimeter: up the left edge, across the top, down the
    /// right edge and back along the bottom. Each point is inset by OVERLAP on one axis so it lands
    /// inside the neighbouring cell. Example: a 2 by 1 block at (10,5) gives 6 points: (10.25,5),
    /// (10,5.75), (11,5.75), (11.75,6), (12,5.25), (11,5.25).
    /// </summary>
    private bool PositionIsVacant(Vector3 position)
    {
        const float OVERLAP = 0.25f;
        Vector3[] line = null;
        RaycastHit[] hits = null;
        int listIndex;
        int i;
        float x;
        float y;
        float z;
        
        z = -10;
        line = new Vector3[(countX + countY) * 2];
        
        x = position.x + OVERLAP;
        y = position.y;
        listIndex = 0;
        for (i = 0; i < countY; i++)
	    {
		    line[listIndex++].Set(x, y, z);
		    y += 1;
	    }

	    x = position.x;
	    y = position.y + sizeY - OVERLAP;
	    for (i = 0; i < countX; i++)
	    {
		    line[listIndex++].Set(x, y, z);
		    x +=  1;
	    }

	    x = position.x + sizeX - OVERLAP;
	    y = position.y + sizeY;
	    for (i = 0; i < countY; i++)
	    {
		    line[listIndex++].Set(x, y, z);
		    y -=  1;
	    }

	    x = position.x + sizeX;
	    y = position.y + OVERLAP;
	    for (i = 0; i < countX; i++)
	    {
		    line[listIndex++].Set(x, y, z);
		    x  -= 1;
	    }

        // While over the inventory strip every position counts as vacant and no shredder is
        // detected.
        if (position.x >= INVENTORY_WIDTH)
        {
            Color color = new Color(Random.Range(0.7f, 1f), Random.Range(0.7f, 1f), Random.Range(0.7f, 1f));

            for (int j = 0; j < line.Length; j++)
            {
                // Draws each probe for 5 seconds in random light colours as a debug aid.
                Debug.DrawLine(position, line[j], color, 5f);

                // Each probe starts at z -10 and casts along +z, so it hits everything stacked at
                // that x,y.
                hits = Physics.RaycastAll(line[j], Vector3.forward);

                for (i = 0; i < hits.Length; i++)
                {
                    // A probe touching a spinning Shredder sets shred even when the cell is
                    // otherwise free.
                    if (hits[i].transform.tag == "Shredder" && ((Shredder) hits[i].transform.GetComponent(typeof(Shredder))).Spinning)
                    {
                        shred = true;
                    }
                }

                for (i = 0; i < hits.Length; i++)
                {
                    // Only other Block or Locked objects outside the inventory strip block the
                    // move. The dragged target itself is ignored.
                    if (hits[i].transform != target && hits[i].transform.position.x >= INVENTORY_WIDTH &&
                        (hits[i].transform.tag == "Block" || hits[i].transform.tag == "Locked"))
                    {
                        return false;
                    }
                }
            }
        }
	    
	    return true;
	}
	
	private void CheckBounds()
	{
	    Vector3 position;
	    if (target.position.x < 0)
	    {
	        position = target.position;
	        position.x = 0;
	        target.position = position;
        }
        else if (target.position.x + sizeX > BOUNDS_X)
        {
            position = target.position;
            // Rounding keeps the clamped position on the whole-unit grid that BlockScored compares
            // exactly.
            position.x = Mathf.Round(BOUNDS_X - sizeX);
            target.position = position;
        }
        if (target.position.y < 0)
	    {
	        position = target.position;
	        position.y = 0;
	        target.position = position;
        }
        else if (target.position.y + sizeY > BOUNDS_Y)
        {
            position = target.position;
            position.y = Mathf.Round(BOUNDS_Y - sizeY);
            target.position = position;
        }
	}
    
    private IEnumerator PostProcess()
    {
        // Blocks left in the strip go home. Anything else is scored only if it matches a Design
        // cell, and otherwise stays where it was dropped.
        if (InInventory())
        {
            yield return StartCoroutine(MoveToInitPosition());
        } else if (BlockScored())
        {
            ScoreBlock();
        }
    }
    
    private bool InInventory()
    {
		return target.position.x < INVENTORY_WIDTH;
    }
    
    private IEnumerator MoveToInitPosition()
    {
        // The home position comes from the block's Inventory component. Each frame closes part of
        // the gap until within 0.05, then it snaps.
        Vector3 initPos = ((Inventory) target.GetComponent(typeof(Inventory))).position;
        while (Vector3.Distance(target.position, initPos) > 0.05f)
        {
            target.position = Vector3.Lerp(target.position, initPos, Time.deltaTime * 10);
            yield return null;
        }
        
        target.position = initPos;
        target.parent = GameObject.Find("Inventory").transform;
    }
    
    private bool BlockScored()
    {
        Transform parent = GameObject.Find("Design").transform;
        
        foreach (Transform cell in parent)
        {
			// Exact equality works because drag positions are whole numbers from Mathf.Round. The
			// first cell that matches in position and name is hidden and counted.
			if (target.position.x == cell.position.x)
			{
			    if (target.position.y == cell.position.y && cell.name == target.name)
			    {
			       cell.gameObject.SetActive(false);
			       return true;
			    }
			}
        }
        return false;
    }
    
    private void ScoreBlock()
    {
        UpdateScore();
        LockTheBlock();
    }
    
    private void UpdateScore()
    {
        if(gameManager != null)
        {
            // Without a GameManager the block is still locked, but nothing is counted.
            gameManager.Completed = gameManager.Completed + 1;
        }
    }
    
    // Creates locked version/instance of the block
    private void LockTheBlock()
    {
        tk2dSprite sprite = null;
        GameObject lockedBlock = null;
        string spriteName = null;
        Vector3 position;
        
        sprite = (tk2dSprite) target.GetComponent(typeof(tk2dSprite));
        spriteName = sprite.CurrentSprite.name;
        // Swaps the sprite name's first five characters for "locked", so "plainT" becomes
        // "lockedT". The name needs at least five characters.
        spriteName = "locked" + spriteName.Substring(5);
        
        lockedBlock = new GameObject();
        lockedBlock.name = spriteName;
        lockedBlock.AddComponent(typeof(tk2dSprite));
        ((tk2dSprite) lockedBlock.GetComponent(typeof(tk2dSprite))).SetSprite(
            sprite.Collection, spriteName);
     
        lockedBlock.transform.parent = target;
        lockedBlock.transform.position = target.position;
        position = lockedBlock.transform.position;
        // The locked overlay is a child sprite placed half a unit in front of the block.
        position.z = position.z - 0.5f;
        lockedBlock.transform.position = position;
        
        position = target.position;
        position.z = SCORE_Z_INDEX;
        target.position = position;
        
        // With the "Locked" tag, MainLoop's "Block" check no longer picks the block, but
        // PositionIsVacant still treats it as an obstacle.
        target.tag = "Locked";
    }
}
