/*
 * Slides each block in from the left and fades it in, staggered so that blocks with larger z start
 * first. Every block's Awake raises a shared static maximum z. Start then waits for the Clock's
 * timer, if a Clock exists, and runs the fade and the slide in parallel. The collider stays off
 * until the slide ends and a further z-based wait has passed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockAppear : MonoBehaviour
{
    [System.NonSerialized]
    private static float maxPosition;
    private float delay;
    private float duration;
    
    public void Awake ()
    {
        if (transform.position.z > maxPosition)
        {
            maxPosition = transform.position.z;
        }
    }

    // The level's blocks go before the next level's Awake, so its maximum starts afresh.
    public void OnDestroy ()
    {
        maxPosition = 0;
    }
	    
    public IEnumerator Start ()
    {
        // Example: with maxPosition 4, a block at z 1 waits (4 - 1) * 0.3 = 0.9 s, while the block
        // at z 4 starts at once.
        delay = (maxPosition - transform.position.z) * 0.3f;
        duration = 0.5f;
        
        GameObject go = GameObject.Find("Clock");
        
        if (go != null)
        {
            Clock clock = (Clock) GameObject.Find("Clock").GetComponent(typeof(Clock));
            // Without a Clock object the animation starts at once; with one it waits frame by
            // frame until TimerActive.
            while (!clock.TimerActive)
            {
                yield return null;
            }
        }
                
        BoxCollider boxCollider = (BoxCollider) GetComponent(typeof(BoxCollider));
        // The collider is off while the block moves, so raycasts from the drag code cannot grab it
        // mid-animation.
        boxCollider.enabled = false;
        
        StartCoroutine(DoTransparency());
        yield return StartCoroutine(MoveBlock());
        
	    // The extra wait grows with z, so the colliders switch on in z order after the slides.
	    yield return new WaitForSeconds(transform.position.z * 0.3f - duration);
        boxCollider.enabled = true;
	}
	
	private IEnumerator DoTransparency ()
	{
	    tk2dSprite sprite = null;
        float speed;
        Color color;

	    sprite = (tk2dSprite) GetComponent(typeof(tk2dSprite));
	    color = sprite.color;
	    color.a = 0;
	    sprite.color = color;
	    
	    // Alpha rises at 1 / (0.5 / 2) = 4 per second, so the fade takes about 0.25 s after the
	    // shared delay.
	    speed = 1 / (duration / 2);
	    
	    yield return new WaitForSeconds(delay);
	    
	    while (sprite.color.a < 1)
	    {
	        color = sprite.color;
	        color.a = color.a + Time.deltaTime * speed;
	        sprite.color = color;
	        yield return null;
	    }
	    
	    color = sprite.color;
	    color.a = 1;
	    sprite.color = color;
	}
	
	private IEnumerator MoveBlock ()
	{
	    float targetPos;
        float speed;
        Vector3 position;
        
	    targetPos = transform.position.x;
	    position = transform.position;
	    // Example: a block 2 wide with target x 10 starts at x -1 and moves at (10 + 1) / 0.5 = 22
	    // units/s, arriving in about duration.
	    position.x = -renderer.bounds.size.x / 2;
	    transform.position = position;
	    speed = (targetPos - transform.position.x) / duration;
	    
	    yield return new WaitForSeconds(delay);
	    
	    while (transform.position.x < targetPos)
	    {
	        position = transform.position;
	        position.x = position.x + Time.deltaTime * speed;
	        transform.position = position;
	        yield return null;
	    }
	    
	    position = transform.position;
	    // Snaps to the exact target, because the last frame's step usually overshoots.
	    position.x = targetPos;
	    transform.position = position;
	}
}
