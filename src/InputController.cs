/*
 * Lets the player scroll a menu sideways and pick levels: holding the mouse drags the main camera
 * along x, a quick release flings it, and a tap on a level object either loads it or spends coins
 * to unseal it. Update starts DragScreen on each press, and that coroutine keeps dragOnly current
 * so Update can tell a tap from a drag on release. The camera's x is saved to PlayerPrefs after
 * each drag and restored in Start.
 */
using UnityEngine;
using System.Collections;

public class InputController : MonoBehaviour {

	/// <summary>The maximum camera position <c>x</c> value. If set to <c>Mathf.Infinity</c>, then the camera will move without limits</summary>
	public float maxCameraX = Mathf.Infinity;
	
	static float dragTimeThreshold = .3f;
	/// <summary>
	/// Computed once when the class is initialised; on a 1024-pixel-wide screen a press must move
	/// 64 pixels to count as a drag.
	/// </summary>
	static float dragDistThreshold = Screen.width/16f;

	[System.NonSerialized]
	static string camPosKey = "Game/MenuPos";

	bool dragOnly;
	bool ready;

	public CoinBar coinBar;

	public void Start () {
		if(PlayerPrefs.HasKey(camPosKey)) {
			var tempPosition = Camera.main.transform.position;
			tempPosition.x = PlayerPrefs.GetFloat(camPosKey);
			Camera.main.transform.position = tempPosition;
		}
	}
	
	public void Update () {
		Ray ray = new Ray();
		RaycastHit hit = new RaycastHit();

		if(Input.GetMouseButtonDown(0)) {
			StartCoroutine(DragScreen((int)Input.mousePosition.x));
			ready = true;
		}
		else if(ready && !dragOnly && Input.GetMouseButtonUp(0) && Time.timeSinceLevelLoad>dragTimeThreshold) {
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if(Physics.Raycast(ray, out hit)) {
				if(((LevelController)hit.transform.GetComponent(typeof(LevelController))).Open()) {
					StartCoroutine(OpenLevel(hit.transform));
				}
				else if(((LevelController)hit.transform.GetComponent(typeof(LevelController))).Sealed()) {
					StartCoroutine(UnsealLevel(hit.transform));
				}
			}
		}
	}

	IEnumerator DragScreen (int initMousePos) {
		var startTime = Time.timeSinceLevelLoad;
		var initPos = Camera.main.transform.position.x;
		float newPos = 0;
		dragOnly = true;
		
		while(Input.GetMouseButton(0)) {
			// Moving the pointer left moves the camera right: one screen width of movement shifts
			// it 32 units, so 256 pixels on a 1024-pixel screen moves it 8 units before clamping
			// to 0..maxCameraX.
			newPos = initPos + (initMousePos-Input.mousePosition.x)/Screen.width * 32;
			newPos = Mathf.Clamp(newPos, 0, maxCameraX);
			var tempPosition = Camera.main.transform.position;
			tempPosition.x = newPos;
			Camera.main.transform.position = tempPosition;
			
			
			// only set dragOnly = true if we moved the screen away from resting state
			if(Mathf.Abs(initMousePos-Input.mousePosition.x)>dragDistThreshold)
				dragOnly = true;
			else if(Time.timeSinceLevelLoad-startTime>dragTimeThreshold)
				dragOnly = true;
			else
				dragOnly = false;
			yield return null;
		}

		PlayerPrefs.SetFloat(camPosKey, newPos);
		
		// A press lasting between 0.05 s and dragTimeThreshold is a fling: distance is divided by
		// press time, so 96 pixels in 0.2 s gives 96/48/0.2 = 10 units past initPos.
		if(Time.timeSinceLevelLoad-startTime<dragTimeThreshold && Time.timeSinceLevelLoad-startTime>.05f) {
			newPos = initPos + (initMousePos-Input.mousePosition.x)/48 / (Time.timeSinceLevelLoad-startTime);
			newPos = Mathf.Clamp(newPos, 0, maxCameraX);
			PlayerPrefs.SetFloat(camPosKey, newPos);

			// The camera eases toward the fling target until the next press, which starts a new
			// DragScreen from the current camera x.
			while(!Input.GetMouseButton(0)) {
				var tempPosition = Camera.main.transform.position;
				tempPosition.x = Mathf.Lerp(Camera.main.transform.position.x, newPos, Time.deltaTime*10);
				Camera.main.transform.position = tempPosition;

				yield return null;
			}
		}
	}

	IEnumerator OpenLevel (Transform level) {
		Application.LoadLevel(level.name);

		while(level.localScale.x<1.4f) {
			var tempScale = level.localScale; 
			tempScale.x = level.localScale.x + Time.deltaTime*3;
			level.localScale = tempScale;

			tempScale = level.localScale;
			tempScale.y = level.localScale.y + Time.deltaTime*3;
			level.localScale = tempScale;
			yield return null;
		}
	}

	IEnumerator UnsealLevel (Transform level) {
		LevelController levelController = (LevelController)level.GetComponent(typeof(LevelController));
		
		float unlockTime = 2.0f;
		// Each step removes 10 coins, so SealCost/10 steps of timePerGold take about unlockTime in
		// total: a cost of 500 gives fifty 0.04 s steps, 2 s.
		float timePerGold = unlockTime * 10 / levelController.SealCost;
		float timeElapsed = 0;
		
		
		// Affordability is checked once for the full cost before any coins are taken; if it fails,
		// nothing happens.
		if(coinBar.CanSpend(levelController.SealCost)) {
			while(levelController.SealCost>0) {
				while(timeElapsed<=timePerGold && levelController.SealCost>0) {
					timeElapsed = timeElapsed + Time.deltaTime;
					
					yield return null;
				}
				// because the loop might have broken before timeElapsed reached timePerGold
				//		we reset timeElapsed to a value less than timePerGold so that
				//		the time it took to reach that point can stack on
				//		the next time it takes to remove 10 gold
				// if we were to set timeElapsed equal to zero
				// 		the while loop above would execute slower than it should
				timeElapsed = timeElapsed - timePerGold;
				
				coinBar.RemoveCoins(10);
				UpdateStats("Stat/CoinsUsed", 10);
				levelController.SealCost -= 10;
				levelController.costText.text = levelController.SealCost.ToString("###,##0");
			}
			
			yield return new WaitForSeconds(.5f);
			
			// After a half-second pause the state is saved under Game/<level name>/State and the
			// seal and price objects are hidden.
			PlayerPrefs.SetString("Game/" + level.name + "/State", "Open");
			levelController.seal.SetActive(false);
			levelController.cost.SetActive(false);
		}
	}

	/// <summary>
	/// Adds to an integer counter in PlayerPrefs, starting it at amountToAdd when the key is
	/// absent.
	/// </summary>
	void UpdateStats (string key, int amountToAdd) {
		if(!PlayerPrefs.HasKey(key)) {
			PlayerPrefs.SetInt(key, amountToAdd);
		}
		else {
			PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amountToAdd);
		}
	}
	
	public void OnDrawGizmosSelected () {
		Vector3 bottom = new Vector3(0, 0, 0);
		Vector3 top = new Vector3(0, 0, 0);
		if(maxCameraX!=Mathf.Infinity) {
			Gizmos.color = Color.white;
			bottom.x = maxCameraX+32;
			top.x = maxCameraX+32;
			top.y = 32;
			Gizmos.DrawLine(bottom, top);
		}
	}
}
