/*
 * Runs a hazard that blinks a warning, fades in, spins its blades and fades out, over and over.
 * Start waits for a Clock object's timer to be active (continuing at once if none is found),
 * optionally waits 2–5 s, then loops: three warning blinks, fade in, spin for 5–10 s, fade out,
 * reset the blades with new random speeds, rest 2–5 s. SpinBlades runs ExtendBlades and
 * RetractBlades alongside itself, and Spinning reports whether the blades are turning.
 */
using UnityEngine;
using System.Collections;

public class Shredder : MonoBehaviour {

	public bool noInitialWait;

	float maxVelocity;
	float accel;

	float bladeSpring;
	float minRetract;

	float velocity;

	Transform blades;
	bool spinning;

	tk2dSprite pinSprite;
	tk2dSprite bladesSprite;

	float transSpeed;
	
	public bool Spinning {
		get { return spinning; }
	}

	public IEnumerator Start () {
		yield return StartCoroutine(WaitForClock());
		
		// InitVariables must run before ResetBlades and any fade, since it finds the Blades and
		// Pin children and their sprites and makes both sprites fully transparent.
		InitVariables();
		ResetBlades();
		
		if(!noInitialWait) {
			yield return new WaitForSeconds(Random.Range(2f, 5f));
		}
		
		while(true) {
			yield return StartCoroutine(WarnPlayer());
			yield return StartCoroutine(ShowShredder());
			
			yield return StartCoroutine(SpinBlades(Random.Range(5f, 10f)));
			
			yield return StartCoroutine(HideShredder());
			ResetBlades();
			
			yield return new WaitForSeconds(Random.Range(2f, 5f));
		}
	}

	void InitVariables () {
		bladeSpring = 1;
		minRetract = .2f;
		
		blades = transform.FindChild("Blades");
		pinSprite = (tk2dSprite)(transform.FindChild("Pin").GetComponent(typeof(tk2dSprite)));
		bladesSprite = (tk2dSprite)(blades.GetComponent(typeof(tk2dSprite)));

		var tempColor = pinSprite.color;
		tempColor.a = 0;
		pinSprite.color = tempColor;
		
		tempColor = bladesSprite.color;
		tempColor.a = 0;
		bladesSprite.color = tempColor;

		transSpeed = 4f;
	}

	void ResetBlades () {
		// Both values are negative: velocity runs below zero, so a larger magnitude means faster
		// spinning.
		maxVelocity = Random.Range(-50f, -20f);
		accel = Random.Range(-10f, -25f);
		
		var tempScale = blades.localScale;
		tempScale.x = minRetract;
		blades.localScale = tempScale;
		
		tempScale = blades.localScale;
		tempScale.y = minRetract;
		blades.localScale = tempScale;
	}

	IEnumerator WaitForClock () {
		GameObject go = GameObject.Find("Clock");

		if(go!=null) {
			Clock clock = (Clock)go.GetComponent(typeof(Clock));
			while(!clock.TimerActive) {
				yield return typeof(WaitForFixedUpdate);
			}
		}
	}

	IEnumerator WarnPlayer () {
		int count = 0;

		// At transSpeed 4 each fade takes about 0.25 s, so three blinks with their 0.4 s of pauses
		// last roughly 2.7 s.
		while(count<3) {
			yield return StartCoroutine(ShowShredder());
			yield return new WaitForSeconds(.2f);
			yield return StartCoroutine(HideShredder());
			yield return new WaitForSeconds(.2f);
			count++;
		}
	}
	
	IEnumerator ShowShredder() {
		while(pinSprite.color.a<1) {
			var tempColor = pinSprite.color;
			tempColor.a = pinSprite.color.a + transSpeed * Time.deltaTime;
			pinSprite.color = tempColor;
			
			tempColor = bladesSprite.color;
			tempColor.a = bladesSprite.color.a + transSpeed * Time.deltaTime;
			bladesSprite.color = tempColor;
			yield return null;
		}
		
		// The loop can overshoot by one frame's step, so alpha is snapped to exactly 1;
		// HideShredder does the same at 0.
		var color = pinSprite.color;
		color.a = 1;
		pinSprite.color = color;
		
		color = bladesSprite.color;
		color.a = 1;
		bladesSprite.color = color;
	}
	
	IEnumerator HideShredder() {
		while(pinSprite.color.a>0) {
			var tempColor = pinSprite.color;
			tempColor.a = pinSprite.color.a - transSpeed * Time.deltaTime;
			pinSprite.color = tempColor;
			
			tempColor = bladesSprite.color;
			tempColor.a = bladesSprite.color.a - transSpeed * Time.deltaTime;
			bladesSprite.color = tempColor;
			yield return null;
		}
		
		var color = pinSprite.color;
		color.a = 0;
		pinSprite.color = color;
		
		color = bladesSprite.color;
		color.a = 0;
		bladesSprite.color = color;
	}

	IEnumerator SpinBlades (float duration) {
		spinning = true;
		StartCoroutine(ExtendBlades());
		
		while(duration>0) {
			duration = duration - Time.deltaTime;
			velocity = velocity + accel * Time.deltaTime;
			// Because velocity is negative, this caps the speed at maxVelocity's magnitude; the
			// angle is applied per frame, not scaled by frame time.
			if(velocity<maxVelocity) {
				velocity = maxVelocity;
			}
			blades.Rotate(0, 0, velocity);
			yield return null;
		}
		
		StartCoroutine(RetractBlades());
		// Subtracting the negative accel brings velocity back up toward zero while RetractBlades
		// shrinks the blades; Spinning only turns false once the blades stop.
		while(velocity<0) {
			velocity = velocity - accel * Time.deltaTime;
			blades.Rotate(0, 0, velocity);
			yield return null;
		}
		
		velocity = 0;
		spinning = false;
	}

	IEnumerator ExtendBlades () {
		// Growing from minRetract 0.2 to 1 at bladeSpring 1 per second takes about 0.8 s;
		// retracting runs five times faster, about 0.16 s.
		while(blades.localScale.x<1) {
			var tempScale = blades.localScale;
			tempScale.x = blades.localScale.x + bladeSpring * Time.deltaTime;
			blades.localScale = tempScale;
			
			tempScale = blades.localScale;
			tempScale.y = blades.localScale.y + bladeSpring * Time.deltaTime;
			blades.localScale = tempScale;
			yield return null;
		}
		
		var scale = blades.localScale;
		scale.x = 1;
		blades.localScale = scale;
		
		scale = blades.localScale;
		scale.y = 1;
		blades.localScale = scale;
	}

	IEnumerator RetractBlades () {
		while(blades.localScale.x>minRetract) {
			var tempScale = blades.localScale;
			tempScale.x = blades.localScale.x - bladeSpring*5 * Time.deltaTime;
			blades.localScale = tempScale;

			tempScale = blades.localScale;
			tempScale.y = blades.localScale.y - bladeSpring*5 * Time.deltaTime;
			blades.localScale = tempScale;
			yield return null;
		}

		var scale = blades.localScale;
		scale.x = minRetract;
		blades.localScale = scale;

		scale = blades.localScale;
		scale.y = minRetract;
		blades.localScale = scale;

		// Rotation is cleared once retracted so each spin starts from the same angle.
		blades.rotation = Quaternion.identity;
	}
}
