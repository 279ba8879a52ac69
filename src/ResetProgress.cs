/*
 * Wipes all saved progress and reloads the current scene when the player clicks this object's
 * collider.
 */
using UnityEngine;

public class ResetProgress : MonoBehaviour {

	public void Update () {
        Ray ray = new Ray();
        RaycastHit hit = new RaycastHit();

        if (Input.GetMouseButtonDown(0)) {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit)
                && hit.transform == transform){
                // This object is removed first, so a TimeCounter on it cannot write its old total
                // back after the wipe.
                Destroy(GameObject.Find("TimeCounter"));
                PlayerPrefs.DeleteAll();
                Application.LoadLevel(Application.loadedLevel);
            }
        }
	}
}
