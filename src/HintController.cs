/*
 * Fades a hint sprite in, pulses its scale for four seconds, fades it out and then destroys its
 * own object. The single coroutine looks up the object named Clock and uses its TimerActive flag
 * for two things: when runInGame is set, it delays the start until the clock runs; otherwise it
 * cuts each phase short once the clock starts.
 */
using UnityEngine;
using System.Collections;

public class HintController : MonoBehaviour {
    public bool runInGame;
	
	public IEnumerator Start () {
        bool grow = true;
        float timer = 0f;
        tk2dSprite sprite = null;
        Clock clock = null;

        clock = (Clock)GameObject.Find("Clock").GetComponent(typeof(Clock));

        // With runInGame set, the hint waits until the clock starts running; otherwise it begins
        // on the first frame.
        if (runInGame)
            while (!clock.TimerActive){
                yield return null;
            }

        sprite = (tk2dSprite)GetComponent(typeof(tk2dSprite));
        
        sprite.color = new Color(sprite.color.r, sprite.color.g,
                sprite.color.b, 0f);

        // With runInGame set, the clock clause is true in every case; without it, this loop and
        // the later ones end as soon as the clock starts. Alpha rises 1.25 per second, so a full
        // fade takes 0.8 seconds.
        while (sprite.color.a < 1f
                && (runInGame && clock.TimerActive || !clock.TimerActive)) {
            sprite.color = new Color(sprite.color.r, sprite.color.g,
                sprite.color.b, sprite.color.a + Time.deltaTime * 1.25f);
            yield return null;
        }
        // Sets alpha to exactly 1, since the last step can overshoot or the loop can be cut short.
        sprite.color = new Color(sprite.color.r, sprite.color.g,
                sprite.color.b, 1f);

        transform.position = new Vector3(transform.position.x,
                transform.position.y, -9.5f);

        timer = 4f;
        while (timer > 0
                && (runInGame && clock.TimerActive || !clock.TimerActive)) {
            timer -= Time.deltaTime;

            // Scale x and y change by one sixth per second and turn back at 1.125 and 0.875, so
            // one swing across that 0.25 range takes 1.5 seconds.
            if (grow) {
                transform.localScale = new Vector3(
                        transform.localScale.x + (Time.deltaTime / 6f),
                        transform.localScale.y + (Time.deltaTime / 6f),
                        transform.localScale.z);

                if (transform.localScale.x > 1.125f)
                    grow = false;
            } else {
                transform.localScale = new Vector3(
                        transform.localScale.x - (Time.deltaTime / 6f),
                        transform.localScale.y - (Time.deltaTime / 6f),
                        transform.localScale.z);

                if (transform.localScale.x < 0.875f)
                    grow = true;
            }

            yield return null;
        }

        while (sprite.color.a > 0
                && (runInGame && clock.TimerActive || !clock.TimerActive)) {
            sprite.color = new Color(sprite.color.r, sprite.color.g,
                sprite.color.b, sprite.color.a - Time.deltaTime * 1.25f);
            yield return null;
        }
        sprite.color = new Color(sprite.color.r, sprite.color.g,
                sprite.color.b, 0f);

        // The hint runs only once per instance, because the coroutine ends by removing its object.
        Destroy(this.gameObject);
	}
}
