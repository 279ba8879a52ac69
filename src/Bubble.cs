/*
 * Runs a decorative bubble that grows at its start point, rises with sideways jitter to y 16 and
 * shrinks away. Start records the start position. MainLoop waits 3.5 s and then loops forever:
 * reset to zero scale at the start point, a random pause of up to 30 s, scale up, a short pause,
 * travel, then scale down.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Bubble : MonoBehaviour
{
    [System.NonSerialized]
    private static float yMax  = 16;
    
    private Vector3 initPosition;
    
    public void Start ()
    {
	    initPosition.x = transform.position.x;
	    initPosition.y = transform.position.y;
	    initPosition.z = transform.position.z;
	    ResetBubble();
	        
        StartCoroutine(MainLoop());
	}
	
	private IEnumerator MainLoop()
	{
	    yield return new WaitForSeconds(3.5f);
		while (true) {
	        ResetBubble();
            yield return new WaitForSeconds(Random.Range(0f, 30f));
            yield return StartCoroutine(ScaleUp());
            yield return new WaitForSeconds(Random.Range(0f, 1f));
            yield return StartCoroutine(Travel());
            yield return StartCoroutine(ScaleDown());
		}
	}
	
	private IEnumerator ScaleUp()
	{
	    float scale;
	    Vector3 localScale;
    	
        // The target scale is random between 0.6 and 1 and grows by one unit per second. For
        // example, 0.8 takes about 0.8 s before the final snap.
        scale = Random.Range(0.6f, 1f);
        while (transform.localScale.x < scale)
        {
            localScale = transform.localScale;
            localScale.x = localScale.x + Time.deltaTime;
            localScale.y = localScale.y + Time.deltaTime;
            transform.localScale = localScale;
            yield return null;
        }
        localScale = transform.localScale;
        localScale.x = scale;
        localScale.y = scale;
        transform.localScale = localScale;
	}
	
	private IEnumerator ScaleDown()
	{
	    Vector3 localScale;
        // Shrinks at one unit per second, then zeroes the scale so an overshoot below zero does
        // not remain.
        while (transform.localScale.x > 0)
        {
            localScale = transform.localScale;
            localScale.x = localScale.x - Time.deltaTime;
            localScale.y = localScale.y - Time.deltaTime;
            transform.localScale = localScale;
            yield return null;
        }
        localScale = transform.localScale;
        localScale.x = 0;
        localScale.y = 0;
        transform.localScale = localScale;
	}
	
	private void ResetBubble()
	{
        transform.position = initPosition;
        Vector3 localScale = transform.localScale;
        localScale.x = 0;
        localScale.y = 0;
        transform.localScale = localScale;
	}
	
	private IEnumerator Travel()
	{
	    float speed;
	    Vector3 position;
        
        // Rises at a random 1 to 3 units per second.
        speed = Random.Range(1f, 3f);
        while (transform.position.y < yMax)
        {
            position = transform.position;
            position.y = position.y + speed * Time.deltaTime;
            // Random.Range(0, 100) on ints yields 0 to 99, so each frame has an even chance to
            // drift left or right by deltaTime, a random walk.
            if (Random.Range(0, 100) < 50)
            {
                position.x = position.x + Time.deltaTime;
            }else
            {
                position.x = position.x - Time.deltaTime;
            }
            transform.position = position;
            yield return null;
        }
	}
}
