/*
 * Lets the player drag the main camera vertically on the stats screen, keeping its y between minY
 * and 0, and draws that lower limit in the editor.
 */
using UnityEngine;
using System.Collections;

public class StatsScroller : MonoBehaviour {

    public float minY;

	public void Update () {
        if (Input.GetMouseButtonDown(0))
            StartCoroutine(ScrollCamera());
	}

    private IEnumerator ScrollCamera(){
        float camInitY = 0,
                initY = 0, newY = 0;

        // Mouse y is mapped to 0–18 units across the screen height, so dragging across the full
        // height moves the camera 18 units.
        initY = Input.mousePosition.y / Screen.height * 18;
        camInitY = Camera.main.transform.position.y;

        while(Input.GetMouseButton(0)){
            newY = Input.mousePosition.y / Screen.height * 18;
            // Dragging upward lowers the camera: starting at camera y 0 and moving from 3 to 5
            // units gives −2, which is then clamped to no lower than minY.
            Camera.main.transform.position = new Vector3(
                Camera.main.transform.position.x, Mathf.Clamp(
                (camInitY + initY) - newY, minY, 0f),
                Camera.main.transform.position.z);

            yield return null;
        }
    }

    public void OnDrawGizmosSelected(){
        Vector3 left, right;

        left = new Vector3();
        right = new Vector3();

        // The line spans from x −1632 to 48 at height minY.
        left.x = -(16 * 2 * 51);
        left.y = minY;
        right.x = 48f;
        right.y = minY;

        Gizmos.color = Color.white;
        Gizmos.DrawLine(left, right);
    }
}
