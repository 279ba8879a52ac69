/*
 * Each frame, checks whether a click landed on this object and, if so, runs gameManager.PauseGame
 * and waits for it to finish before checking clicks again.
 */
using UnityEngine;
using System.Collections;

public class ShowPauseMenu : MonoBehaviour {

	public GameManager gameManager;

	public void Start () {
		StartCoroutine(MainLoop());
	}

	public IEnumerator MainLoop () {
		while(true) {
			Ray ray = new Ray();
			RaycastHit hit = new RaycastHit();
			
			if(Input.GetMouseButtonDown(0)) {
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				if(Physics.Raycast(ray, out hit) && hit.transform == transform) {
					yield return StartCoroutine(gameManager.PauseGame());
				}
			}
			yield return null;
		}
	}
}
