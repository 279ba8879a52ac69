/*
 * Loads the named level when the player clicks this object, first moving any object called Loading
 * to z = -9.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour {

	public string level;

	public void Update () {
		Ray ray = new Ray();
		RaycastHit hit = new RaycastHit();

		GameObject loading = null;

		if(Input.GetMouseButtonDown(0)) {
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			// An empty level name disables the click.
			if(Physics.Raycast(ray, out hit) && hit.transform == transform && level.Length>0) {
				loading = GameObject.Find("Loading");

				if(loading!=null) {
					var tempPosition = loading.transform.position;
					tempPosition.z = -9f;
					loading.transform.position = tempPosition;
				}

				Application.LoadLevel(level);
			}
		}
	}
}
