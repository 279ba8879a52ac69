/*
 * Makes the child objects twinkle by growing and shrinking each one between scale 0 and 1 at its
 * own random speed, while the parent slowly pulses between 0.97 and 1.03 scale. The growing and
 * speed arrays hold one entry per child, filled in Start, and Update walks the children by index
 * each frame.
 */
using UnityEngine;

public class StarShine : MonoBehaviour {

	bool[] growing;
	float[] speed;

	bool parentGrow;
	float parentGrowSpeed = .005f;
	float parentGrowMax = 1.03f;
	float parentGrowMin = .97f;

	public void Start () {
		int i;

		growing = new bool[transform.childCount];
		speed = new float[transform.childCount];
		
		i = 0;
		while(i<transform.childCount) {
			// About half the children start at scale 0 and grow; the rest shrink from their
			// current scale, so the stars are out of step.
			if(Random.Range(0, 100)<50) {
				growing[i] = true;
				var tempScale = transform.GetChild(i).localScale;
				tempScale.x = 0;
				transform.GetChild(i).localScale = tempScale;
				
				tempScale = transform.GetChild(i).localScale;
				tempScale.y = 0;
				transform.GetChild(i).localScale = tempScale;
			}
			else {
				growing[i] = false;
			}
			
			speed[i] = Random.Range(.25f, .75f);
			
			i++;
		}
	}

	public void Update () {
		int i;
		i = 0;

		while(i<transform.childCount) {
			if(growing[i]) {
				var tempScale = transform.GetChild(i).localScale;
				tempScale.x = transform.GetChild(i).localScale.x + speed[i] * Time.deltaTime;
				transform.GetChild(i).localScale = tempScale;
				
				tempScale = transform.GetChild(i).localScale;
				tempScale.y = transform.GetChild(i).localScale.y + speed[i] * Time.deltaTime;
				transform.GetChild(i).localScale = tempScale;
				
				// On reaching a limit a child reverses and gets a new speed of 0.25–0.75 per
				// second, so a full grow from 0 to 1 takes 1.3 to 4 s.
				if(transform.GetChild(i).localScale.x >= 1) {
					growing[i] = false;
					speed[i] = Random.Range(.25f, .75f);
				}
			}
			else {
				var tempScale = transform.GetChild(i).localScale;
				tempScale.x = transform.GetChild(i).localScale.x - speed[i] * Time.deltaTime;
				transform.GetChild(i).localScale = tempScale;
				
				tempScale = transform.GetChild(i).localScale;
				tempScale.y = transform.GetChild(i).localScale.y - speed[i] * Time.deltaTime;
				transform.GetChild(i).localScale = tempScale;
				
				if(transform.GetChild(i).localScale.x <= 0) {
					growing[i] = true;
					speed[i] = Random.Range(.25f, .75f);
				}
			}

			i++;
		}

		// parentGrow starts false, so a parent at scale 1 first shrinks to 0.97 over 6 s at 0.005
		// per second, then crosses the 0.06 range in 12 s each way.
		if(parentGrow) {
			var parentScale = transform.parent.localScale;
			parentScale.x = transform.parent.localScale.x + Time.deltaTime * parentGrowSpeed;
			transform.parent.localScale = parentScale;
			
			parentScale = transform.parent.localScale;
			parentScale.y = transform.parent.localScale.y + Time.deltaTime * parentGrowSpeed;
			transform.parent.localScale = parentScale;
			
			if(transform.parent.localScale.x > parentGrowMax)
				parentGrow = false;
		}
		else {
			var parentScale = transform.parent.localScale;
			parentScale.x = transform.parent.localScale.x - Time.deltaTime * parentGrowSpeed;
			transform.parent.localScale = parentScale;
			
			parentScale = transform.parent.localScale;
			parentScale.y = transform.parent.localScale.y - Time.deltaTime * parentGrowSpeed;
			transform.parent.localScale = parentScale;
			
			if(transform.parent.localScale.x < parentGrowMin)
				parentGrow = true;
		}
	}
}
