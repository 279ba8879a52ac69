/*
 * Slides an object in from x 32 to the x it was placed at, starting after delay seconds and moving
 * linearly over interval seconds.
 */
using UnityEngine;
using System.Collections;

public class SlideIn : MonoBehaviour {

    public float delay, interval;

    private float targetX;

    public IEnumerator Start(){
        float time = 0f;

        targetX = transform.position.x;
        transform.position = new Vector3(32f, transform.position.y, transform.position.z);

        yield return new WaitForSeconds(delay);

        while(transform.position.x > targetX) {
            time += Time.deltaTime;
            // For example, a target of 0 and an interval of 2 give x 16 after one second; the loop
            // ends once time reaches the interval.
            transform.position = new Vector3(
                    targetX + ((32f - targetX) * (interval - time) / interval),
                    transform.position.y, transform.position.z);

            yield return null;
        }

        transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
    }
}
