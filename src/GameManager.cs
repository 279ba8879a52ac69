/*
 * Runs one level from its start menu to its end screen, keeping progress, star results and
 * statistics in PlayerPrefs. Start sets prices from rewardGold, waits for the StartMenu coroutine,
 * then starts the clock and records the level as last played. During play, callers set Total and
 * Completed, or call LevelFailed or PauseGame. Reaching the total starts LevelCompleted, which
 * judges the result by the seconds left on the clock. Success leads to star and coin rewards or to
 * a challenge-complete screen, and failure leads to the fail menu. Most UI is found by scene
 * object name with GameObject.Find, so those names must match the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GameManager : MonoBehaviour
{
	public string levelMenuName;
	
	public Clock clock;
	
	public GameObject startMenu;
	public GameObject pauseMenu;
	public GameObject levelSuccess;
	public GameObject levelFail;
	public GameObject challengeSuccess;
	
	/// <summary>
	/// Base payout for a gold result. SetPrices derives the silver and bronze payouts and both
	/// powerup prices from it.
	/// </summary>
	public int rewardGold;
	int rewardSilver;
	int rewardBronze;
	
	int powerupPriceTime;
	int powerupPriceBomb;
	
	/// <summary>
	/// Count of items the level needs and count done so far. The Completed setter compares them to
	/// detect the end of the level.
	/// </summary>
	int total;
	int completed;
	
	AudioSource audioSource;
	
	/// <summary>
	/// Holds "Time" or "Bomb" from ShowPowerupConfirm until PurchasePowerup reads it, so the Yes
	/// button buys whichever powerup was picked last.
	/// </summary>
	string powerupSelected;
	
	/// <summary>
	/// Bought powerup amounts shown by UpdatePowerups: powerupsTime in seconds, powerupsBomb as a
	/// count.
	/// </summary>
	public int powerupsTime;
	public int powerupsBomb;

	public bool isAChallengeLevel;
	
	/// <summary>
	/// The start-menu input loop runs only while this is false. The StartGameButton leaves the loop
	/// by break instead, so a true value before Start skips the menu's inputs.
	/// </summary>
	public bool startGame;
	
	//===================================
	//  INIT
	//===================================
	public virtual IEnumerator Start()
	{
		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
		
		// Prices must be set before StartMenu, because DoStartMenuInits writes them into the menu
		// texts.
		SetPrices();
		
		//===================================
		//  SHOW START MENU
		//===================================
		yield return StartCoroutine(StartMenu());	
		
		//===================================
		//  START GAME
		//===================================
		clock.TimerActive = true;
		
		// Written only after the start menu ends, so a player who leaves with Escape from the menu
		// does not record this level.
		PlayerPrefs.SetString("Game/LastLevelPlayed", Application.loadedLevelName);
	}
	
	/// <summary>
	/// Uses integer division, so results round down. For example, rewardGold 100 gives silver 50,
	/// bronze 10, a time price of 300 and a bomb price of 200, while rewardGold 15 gives silver 7
	/// and bronze 1.
	/// </summary>
	void SetPrices()
	{
		rewardSilver = rewardGold / 2;
		rewardBronze = rewardGold / 10;
		
		powerupPriceTime = rewardGold * 3;
		powerupPriceBomb = rewardGold * 2;
	}
	
	//===================================
	//  START MENU
	//===================================
	IEnumerator StartMenu()
	{
		// Sets up the menu, blocks until its input loop ends, then tears it down. Start therefore
		// resumes only after cleanup.
		DoStartMenuInits();

		yield return StartCoroutine(DoStartMenuInputs());
		
		DoStartMenuCleanup();
	}	
	
	void DoStartMenuInits()
	{
		Transform design;
		
		// Activated first, because GameObject.Find only returns active objects and the lookups
		// below find the menu's children by name.
		startMenu.SetActive(true);
		
		//===================================
		//  INIT DESIGN POS & SCALE
		//===================================
		design = GameObject.Find("Design").transform;
		// Moves and shrinks the Design object while the menu is open. DoStartMenuCleanup puts it
		// back to position (0, 0, 10) and scale 1.
		design.position = new Vector3(6.75f, 5.35f, -4);
		design.localScale = new Vector3(0.4f, 0.4f, 1);
		
		//===================================
		//  INIT LEVEL TITLE
		//===================================
		tk2dTextMesh levelTitle = GameObject.Find("LevelTitle").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
		// Level titles come from the scene name, with underscores shown as spaces.
		levelTitle.text = Application.loadedLevelName.Replace("_", " ");
		
		//===================================
		//  INIT LEVEL REWARDS
		//===================================
		if(isAChallengeLevel)
		{
			// Challenge levels show no payouts. The rewards group is hidden and the ChallengeOpen
			// child of the start menu is shown instead.
			GameObject.Find("LevelRewards").SetActive(false);
			startMenu.transform.FindChild("ChallengeOpen").gameObject.SetActive(true);
		}
		else
		{
			tk2dTextMesh rewardGoldText = GameObject.Find("RewardGold").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
			tk2dTextMesh rewardSilverText = GameObject.Find("RewardSilver").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
			tk2dTextMesh rewardBronzeText = GameObject.Find("RewardBronze").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
			
			rewardGoldText.text = rewardGold.ToString();
			rewardSilverText.text = rewardSilver.ToString();
			rewardBronzeText.text = rewardBronze.ToString();
		}
		
		//===================================
		//  INIT POWERUP PRICES
		//===================================
		tk2dTextMesh timePrice = GameObject.Find("TimePrice").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
		tk2dTextMesh bombPrice = GameObject.Find("BombPrice").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
		
		timePrice.text = powerupPriceTime.ToString();
		bombPrice.text = powerupPriceBomb.ToString();
	
		//===================================
		//  INIT POWERUPS AMOUNT
		//===================================
		UpdatePowerups();
	}		
	
	/// <summary>
	/// Polls the mouse and keyboard once per frame. Each awaited coroutine holds this loop until
	/// its animation ends, so a drag or a confirm popup blocks other menu input. Mouse-down events
	/// drive only the powerup slider, and mouse-up events drive all the buttons.
	/// </summary>
	IEnumerator DoStartMenuInputs()
	{
		Ray ray;
		RaycastHit hit;
		
		//===================================
		//  GET INPUTS
		//===================================
		while(!startGame)
		{
			//===================================
			//  MOUSE DOWN
			//===================================
			if(Input.GetMouseButtonDown(0))
			{
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				if(Physics.Raycast(ray, out hit))
				{
					//===================================
					//  SLIDE POWERUPS MENU
					//===================================
					if(hit.transform.name == "PowerupMenuSlider")
						yield return StartCoroutine(SlidePowerupMenu());		
				}
			}
			//===================================
			//  MOUSE UP
			//===================================
			else if(Input.GetMouseButtonUp(0))
			{
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				if(Physics.Raycast(ray, out hit))
				{
					//===================================
					//  START GAME
					//===================================
					if(hit.transform.name == "StartGameButton")
					{
						//===================================
						//  UPDATE GAMES PLAYED
						//===================================
						UpdateStats("Stat/GamesPlayed", 1);
						
						// Leaves the loop without setting startGame, which hands control back to
						// StartMenu for cleanup.
						break;
					}
				
					//===================================
					//  PURCHASE POWERUPS
					//===================================
					else if(hit.transform.name == "BuyTime")
						yield return StartCoroutine(ShowPowerupConfirm("Time"));
					else if(hit.transform.name == "BuyBomb")
						yield return StartCoroutine(ShowPowerupConfirm("Bomb"));
					
					//===================================
					//  CONFIRM PURCHASE
					//===================================
					else if(hit.transform.name == "Yes")
						yield return StartCoroutine(PurchasePowerup());
					else if(hit.transform.name == "No")
						yield return StartCoroutine(HidePowerupConfirm());
				}
			}
			
			//===================================
			//  BACK BUTTON
			//===================================
			else if(Input.GetKeyDown(KeyCode.Escape))
				Application.LoadLevel("MissionMap");
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Drags the powerup panel horizontally while the mouse is held, then snaps it fully open or
	/// closed. The drag maps the whole screen width to 32 units: from 10.5, dragging a quarter of
	/// the screen right gives 18.5. On release, a panel within 2 units of an end goes to the other
	/// end. Otherwise it follows the drag direction. At 18.5 it is not past 18.5, and the drag went
	/// right, so it slides to 20.5.
	/// </summary>
	IEnumerator SlidePowerupMenu()
	{
		float minPos = 10.5f;
		float maxPos = 20.5f;
		float speed = 5;
		
		Transform powerupMenu = null;
		
		float initMousePos;
		float initPos;
		
		float newPos = 0;
		
		bool atBegin;
		bool atEnd;
		bool toRight;
		
		powerupMenu = GameObject.Find("PowerupMenu").transform;
		
		//===================================
		//  SET INIT VALUES
		//===================================
		initMousePos = Input.mousePosition.x;
		initPos = powerupMenu.position.x;
		
		//===================================
		//  WHILE MOUSE DOWN
		//===================================
		while(Input.GetMouseButton(0))				
		{
			//===================================
			//  CALC NEW POS
			//===================================
			newPos = initPos + (Input.mousePosition.x - initMousePos) / Screen.width * 32;
			// Keeps the panel between the closed and open positions however far the mouse travels.
			newPos = Mathf.Clamp(newPos, minPos, maxPos);
			
			powerupMenu.localPosition = new Vector3(
				newPos,
				powerupMenu.localPosition.y,
				powerupMenu.localPosition.z
			);

			yield return null;
		}
		
		//===================================
		//  WHEN MOUSE IS RELEASED
		//	(GO TO END/BEGIN)
		//===================================
		atBegin = powerupMenu.localPosition.x < minPos + 2;
		// When this runs with the button already up, as after a purchase, the drag loop is skipped
		// and newPos stays 0. A panel resting at either end then crosses to the other, so the call
		// acts as a toggle.
		atEnd = powerupMenu.localPosition.x > maxPos - 2;
		toRight = newPos > initPos;
		
		if(atBegin || (!atEnd && toRight))
		{
			while(powerupMenu.localPosition.x < maxPos)
			{
				powerupMenu.localPosition = new Vector3(
					Mathf.Lerp(powerupMenu.localPosition.x, maxPos + 0.25f, speed * Time.deltaTime),
					powerupMenu.localPosition.y,
					powerupMenu.localPosition.z
				);

				yield return null;
			}
			
			powerupMenu.localPosition = new Vector3(
				maxPos,
				powerupMenu.localPosition.y,
				powerupMenu.localPosition.z
			);
		}
		else if(atEnd || (!atBegin && !toRight))
		{
			while(powerupMenu.localPosition.x > minPos)
			{
				powerupMenu.localPosition = new Vector3(
					Mathf.Lerp(powerupMenu.localPosition.x, minPos - 0.25f, speed * Time.deltaTime),
					powerupMenu.localPosition.y,
					powerupMenu.localPosition.z
				);

				yield return null;
			}
			
			powerupMenu.localPosition = new Vector3(
				minPos,
				powerupMenu.localPosition.y,
				powerupMenu.localPosition.z
			);
		}
	}
	
	/// <summary>
	/// Records the chosen powerup and opens the PurchaseConfirm popup by easing its y scale toward
	/// 1.1. Because the target is past 1.0, the loop ends, and the scale is then snapped to exactly
	/// 1.
	/// </summary>
	IEnumerator ShowPowerupConfirm(string powerup)
	{
		Transform purchaseConfirm = GameObject.Find("PurchaseConfirm").transform;

		powerupSelected = powerup;
		
		while(purchaseConfirm.localScale.y < 1.0f)
		{
			purchaseConfirm.localScale = new Vector3(purchaseConfirm.localScale.x, Mathf.Lerp(purchaseConfirm.localScale.y, 1.1f, 5.0f * Time.deltaTime), purchaseConfirm.localScale.z);
			yield return null;
		}
		purchaseConfirm.localScale = new Vector3(purchaseConfirm.localScale.x, 1.0f, purchaseConfirm.localScale.z);
	}
	
	/// <summary>
	/// Charges the coin bar for the selected powerup. On a successful charge it updates statistics
	/// and stock. A time purchase also adds 5 seconds to the clock at once, and a bomb purchase
	/// adds one bomb. If RemoveCoins returns false nothing is bought, but the popup still closes
	/// and the panel still moves.
	/// </summary>
	IEnumerator PurchasePowerup()
	{
		CoinBar coinBar = GameObject.Find("CoinBar").GetComponent(typeof(CoinBar)) as CoinBar;
		
		if(powerupSelected == "Time")
		{
			if(coinBar.RemoveCoins(powerupPriceTime))	
			{
				//===================================
				//  UPDATE STATS
				//===================================
				UpdateStats("Stat/CoinsUsed", powerupPriceTime);
				UpdateStats("Stat/PowerupsTimeUsed", 1);
				
				powerupsTime += 5;
				clock.AddTime(5);
			}
		}
			
		else if(powerupSelected == "Bomb")
		{
			if(coinBar.RemoveCoins(powerupPriceBomb))	
			{
				//===================================
				//  UPDATE STATS
				//===================================
				UpdateStats("Stat/CoinsUsed", powerupPriceBomb);
				UpdateStats("Stat/PowerupsBombUsed", 1);
				
				powerupsBomb++;
			}
		}
		
		UpdatePowerups();
		
		// Not awaited, so the popup closes while the panel slides. The panel slide is awaited,
		// which holds the start-menu loop until it ends.
		StartCoroutine(HidePowerupConfirm());
		yield return StartCoroutine(SlidePowerupMenu());	
	}
	
	/// <summary>
	/// Closes the popup by easing its y scale toward -0.1, so the scale drops below 0 and the loop
	/// ends. It is then snapped to 0.
	/// </summary>
	IEnumerator HidePowerupConfirm()
	{
		Transform purchaseConfirm = GameObject.Find("PurchaseConfirm").transform;
		
		while(purchaseConfirm.localScale.y > 0)
		{
			purchaseConfirm.localScale = new Vector3(purchaseConfirm.localScale.x, Mathf.Lerp(purchaseConfirm.localScale.y, -0.1f, 5.0f * Time.deltaTime), purchaseConfirm.localScale.z);
			yield return null;
		}
		purchaseConfirm.localScale = new Vector3(purchaseConfirm.localScale.x, 0, purchaseConfirm.localScale.z);	
	}
	
	/// <summary>
	/// Shows each powerup as active, with its amount, when any is held, and as inactive with blank
	/// text otherwise. For example, 5 time seconds and 2 bombs show "+5s" and "x2".
	/// </summary>
	void UpdatePowerups()
	{
		//===================================
		//  UPDATE TIME AMOUNT
		//===================================
		if(powerupsTime > 0)
		{
			(GameObject.Find("TimeStatus").GetComponent(typeof(tk2dSprite)) as tk2dSprite).SetSprite("powerup_time_active");
			(GameObject.Find("TimeAmount").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = "+" + powerupsTime + "s";
		}
		else
		{
			(GameObject.Find("TimeStatus").GetComponent(typeof(tk2dSprite)) as tk2dSprite).SetSprite("powerup_time_deactive");		
			(GameObject.Find("TimeAmount").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = string.Empty;
		}
		
		//===================================
		//  UPDATE BOMB AMOUNT
		//===================================
		if(powerupsBomb > 0)
		{
			(GameObject.Find("BombStatus").GetComponent(typeof(tk2dSprite)) as tk2dSprite).SetSprite("powerup_bomb_active");
			(GameObject.Find("BombAmount").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = "x" + powerupsBomb;
		}
		else
		{
			(GameObject.Find("BombStatus").GetComponent(typeof(tk2dSprite)) as tk2dSprite).SetSprite("powerup_bomb_deactive");		
			(GameObject.Find("BombAmount").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = string.Empty;
		}
	}
	
	void DoStartMenuCleanup()
	{
		Transform design;
		
		// Deactivated before the lookup below, which is fine because Design is found by name and
		// must lie outside the start menu to be found after this.
		startMenu.SetActive(false);
		
		//===================================
		//  RESET DESIGN POS & SCALE
		//===================================
		design = GameObject.Find("Design").transform;
		design.position = new Vector3(0, 0, 10);
		design.localScale = new Vector3(1, 1, 1);
		
		//===================================
		//  SWITCH TO REAL DRAWERS
		//===================================
		(design.GetComponent(typeof(ConvertToPlan)) as ConvertToPlan).ChangeToPlan();	
	}
	
	//===================================
	//  LEVEL COMPLETED/FAILED
	//===================================
	IEnumerator LevelCompleted()
	{
		clock.TimerActive = false;
		
		//===================================
		//  CLOCK COLLIDER DISABLE
		//===================================
		Destroy(clock.GetComponent(typeof(BoxCollider)));
		// Elapsed time is the starting seconds minus the seconds left. For example, 60 at start
		// and 18 left logs 42.
		Debug.Log("Completed in " + (clock.InitSeconds - clock.Seconds).ToString() + " seconds");
		
		if(clock.Seconds >= 0)
		{
			//===================================
			//  UPDATE GAMES COMPLETED
			//===================================
			UpdateStats("Stat/GamesCompleted", 1);
			
			if(isAChallengeLevel)
			{
				//===================================
				//  INIT CHALLENGE COMPLETE
				//===================================
				DoChallengeCompleteInit();

				//===================================
				//  SAVE LEVEL STATE
				//===================================
				PlayerPrefs.SetString("Game/" + Application.loadedLevelName + "/State", "Complete");
				
				yield return StartCoroutine(ShowContinueButton());
			}
			else
			{
				//===================================
				//  INIT COMPLETE
				//===================================
				DoLevelCompleteInit();

				//===================================
				//  DO REWARDS 
				//===================================
				yield return StartCoroutine(DoRewards());
				
				yield return StartCoroutine(ShowContinueButton());
				
				//===================================
				//  GO BACK TO MAP WHEN ANY INPUT
				//===================================
				while(!Input.GetMouseButtonUp(0))
					yield return null;
				
				//===================================
				//  LOAD MAP LEVEL
				//===================================
				Application.LoadLevel("MissionMap");	
			}
		}
		else
		{
			//===================================
			//  UPDATE GAMES FAILED
			//===================================
			UpdateStats("Stat/GamesFailed", 1);
	
			//===================================
			//  SHOW FAILED
			//===================================
			StartCoroutine(HandleInGameMenu(levelFail));	
		}
	}
	//=======================================
	//  SET CHALLENGE COMPLETE UI
	//=======================================
	void DoChallengeCompleteInit()
	{
		// Activated before the Find calls below so the screen's LevelTitle and ContinueButton can
		// be found by name.
		challengeSuccess.SetActive(true);
		
		//===================================
		//  INIT LEVEL TITLE
		//===================================
		(GameObject.Find("LevelTitle").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = Application.loadedLevelName.Replace("_", " ");
		
		//===================================
		//  HIDE CONTINUE BUTTON
		//===================================
		GameObject.Find("ContinueButton").transform.localScale = new Vector3(
			0,
			GameObject.Find("ContinueButton").transform.localScale.y,
			GameObject.Find("ContinueButton").transform.localScale.z
		);
	}
	//=======================================
	//  SET LEVEL COMPLETE UI
	//=======================================
	void DoLevelCompleteInit()
	{
		levelSuccess.SetActive(true);
		
		//===================================
		//  INIT LEVEL TITLE
		//===================================
		(GameObject.Find("LevelTitle").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = Application.loadedLevelName.Replace("_", " ");
		
		//===================================
		//  INIT LEVEL REWARDS
		//===================================
		(GameObject.Find("RewardGold").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = rewardGold.ToString();
		(GameObject.Find("RewardSilver").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = rewardSilver.ToString();
		(GameObject.Find("RewardBronze").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text = rewardBronze.ToString();
		
		//===================================
		//  HIDE CONTINUE BUTTON
		//===================================
		GameObject.Find("ContinueButton").transform.localScale = new Vector3(
			0,
			GameObject.Find("ContinueButton").transform.localScale.y,
			GameObject.Find("ContinueButton").transform.localScale.z
		);		
	}
	//=======================================
	//  LEVEL COMPLETE SCREEN
	//	- REWARD NEW STAR
	//	- REWARD COINS
	//=======================================
    public virtual IEnumerator DoRewards()
	{
		Transform coinsEarned = null;
		tk2dTextMesh coinsEarnedText = null;
		
		Vector3 initPos;
		
		CoinBar coinBar = null;
		
		Transform reward = null;
		int amount;
		
		float maxSize = 1.6f;
		float growSpeed = 1.0f;
		float moveSpeed = 3.0f;
		
		//===================================
		//  # Coins in 2 seconds
		//===================================
		float duration = 2;
		float interval;
		float timer = 0;
		
		bool skip = false;

		//===================================
		//  INIT
		//===================================
		coinsEarned = GameObject.Find("CoinsEarned").transform;
		coinsEarnedText = coinsEarned.GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
		
		// Stores the label's resting position. Position is changed below, and the label glides
		// back here.
		initPos.x = coinsEarned.position.x;
		initPos.y = coinsEarned.position.y;
		initPos.z = coinsEarned.position.z;
		
		coinBar = GameObject.Find("CoinBar").GetComponent(typeof(CoinBar)) as CoinBar;
		
		//===================================
		//  GET REWARD
		//===================================
		reward = GetReward();
		// No star time met: no reward, no coins.
		if(reward == null) yield break;
		
		// The payout is read back from the reward's text mesh, so it equals the figure
		// DoLevelCompleteInit wrote there. The text must parse as an integer.
		amount = int.Parse((reward.GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).text);

		//===================================
		//  UPDATE TOTAL GAINS
		//===================================
		UpdateStats("Stat/CoinEarned", amount);
		
		//===================================
		//  SET START POSITION
		//===================================
		coinsEarned.position = new Vector3(
			reward.position.x + 13.5f,
			reward.position.y,
			coinsEarned.position.z
		);
		
		//===================================
		//  SET CO TO COLLECT START POS.
		//===================================
		coinsEarned.localScale = new Vector3(0, 0, coinsEarned.localScale.z);

		coinsEarnedText.text = "+" + amount.ToString();

		//===================================
		//  DELAY
		//===================================
		yield return new WaitForSeconds(0.5f);
		
		//===================================
		//  SCALE OBJ UP/DOWN
		//===================================
		while(coinsEarned.localScale.x < maxSize && !skip)
		{
			coinsEarned.localScale = new Vector3(
				coinsEarned.localScale.x + Time.deltaTime * growSpeed,
				coinsEarned.localScale.y,
				coinsEarned.localScale.z
			);
			
			coinsEarned.localScale = new Vector3(
				coinsEarned.localScale.x,
				coinsEarned.localScale.y + Time.deltaTime * growSpeed,
				coinsEarned.localScale.z
			);
			
			if(Input.GetMouseButton(0))	skip = true;
			yield return null;
		}
		
		// Snapped to the exact size, so a skip or the last frame's overshoot leaves the same final
		// scale.
		coinsEarned.localScale = new Vector3(
			maxSize,
			coinsEarned.localScale.y,
			coinsEarned.localScale.z
		);
		
		coinsEarned.localScale = new Vector3(
			coinsEarned.localScale.x,
			maxSize,
			coinsEarned.localScale.z
		);		
		
		while(coinsEarned.localScale.x > 1 && !skip)
		{
			coinsEarned.localScale = new Vector3(
				coinsEarned.localScale.x - Time.deltaTime * growSpeed,
				coinsEarned.localScale.y,
				coinsEarned.localScale.z
			);
			
			coinsEarned.localScale = new Vector3(
				coinsEarned.localScale.x,
				coinsEarned.localScale.y - Time.deltaTime * growSpeed,
				coinsEarned.localScale.z
			);
			
			if(Input.GetMouseButton(0))	skip = true;
			yield return null;
		}
		
		coinsEarned.localScale = new Vector3(
			1,
			coinsEarned.localScale.y,
			coinsEarned.localScale.z
		);
		
		coinsEarned.localScale = new Vector3(
			coinsEarned.localScale.x,
			1,
			coinsEarned.localScale.z
		);	
		
		//===================================
		//  DELAY
		//===================================
		yield return new WaitForSeconds(0.25f);	
		
		//===================================
		//  MOVE OBJ TO TOP-RIGHT
		//===================================
		while(coinsEarned.position.x < initPos.x && !skip)
		{
			// Eases toward initPos scaled by 1.005. For a positive initPos.x that target lies just
			// past initPos.x, so the x test can become false and the loop ends. The line after the
			// loop then snaps the label to initPos.
			coinsEarned.position = Vector3.Lerp(
				coinsEarned.position,
				initPos * 1.005f,
				Time.deltaTime * moveSpeed
			);
			
			if(Input.GetMouseButton(0))	skip = true;
			yield return null;
		}
		
		coinsEarned.position = initPos;

		// Float division spreads the payout over the duration. For example, 50 coins give one coin
		// every 0.04 s. With an amount of 0 the result is infinite, but the loop below then does
		// not run.
		interval = duration / amount;
		
		while(amount > 0 && !skip)
		{
			//===================================
			//  INTERVAL TIMER
			//===================================
			timer += Time.deltaTime;
			
			//===================================
			//  ADD COINS TO COINBAR
			//===================================
			while(timer > interval && amount > 0)
			{
				timer -= interval;
				
				amount--;
				
				coinBar.AddCoins(1);
				coinsEarnedText.text = "+" + amount.ToString();
			}
			
			// The skip test covers only the assignment. The yield runs on every pass, so the count
			// advances once per frame.
			if(Input.GetMouseButton(0))	skip = true;	yield return null;
		}
		
		// Pays the coins still owed after a skip, so the coin bar always receives the full amount.
		if(amount > 0) coinBar.AddCoins(amount);
	 	
		coinsEarnedText.text = string.Empty;
	}

	//===================================
	//  SHOW CONTINUE BUTTON EFFECT
	//===================================
	IEnumerator ShowContinueButton()
	{
		// Widens the continue button at 2 units per second, from 0 to 1 in about half a second,
		// then snaps its width to exactly 1.
		Transform button = GameObject.Find("ContinueButton").transform;
		
		while(button.localScale.x < 1.0f)
		{
			button.localScale = new Vector3(button.localScale.x + Time.deltaTime * 2, button.localScale.y, button.localScale.z);
			yield return null;
		}
		
		button.localScale = new Vector3(1, button.localScale.y, button.localScale.z);
	}
	
	//===================================
	//  METHODS
	//===================================
	Transform GetReward()
	{
		string key;
		string newStarKey;
		
		string savedStar = null;
		
		Transform reward;
		
		key = "Game/" + Application.loadedLevelName + "/Star";
		newStarKey = "Game/NewStar";
		
		// With no stored star, savedStar stays null, so the first result of any tier counts as
		// new.
		if(PlayerPrefs.HasKey(key))
			savedStar = PlayerPrefs.GetString(key);	
			
		//===================================
		//  GOLD
		//===================================
		if(clock.Seconds >= clock.GoldTime)
		{
			//===================================
			//  CHECK IF ALREADY HAVE STAR
			//===================================
			if(savedStar != "Gold")
			{
				//===================================
				//  NEW STAR
				//===================================
				PlayerPrefs.SetString(key, "Gold");
				// Only sets this new-star flag to 1. Nothing in this class reads or clears it.
				PlayerPrefs.SetInt(newStarKey, 1);
			}
			
			//===================================
			//  UPDATE GOLD STREAK
			//===================================
			UpdateStats("Stat/GoldStreakCount", 1);
			// A longest streak that is absent reads as 0, so the first gold sets it to 1.
			if(GetStats("Stat/GoldStreakCount") > GetStats("Stat/LongestStreakOfGold"))
				SetStats("Stat/LongestStreakOfGold", GetStats("Stat/GoldStreakCount"));
			
			//===================================
			//  UPDATE STARS GOLD
			//===================================
			UpdateStats("Stat/StarsGold", 1);
			
			//===================================
			//  SHOW TIME RESULT INDICATOR
			//===================================
			StartCoroutine(SetRewardIndicator(true, false, false));
			
			reward = GameObject.Find("RewardGold").transform;
		}
		
		//===================================
		//  SILVER
		//===================================
		else if(clock.Seconds >= clock.SilverTime)
		{
			//===================================
			//  CHECK IF ALREADY HAVE STAR
			//===================================
			if(savedStar != "Gold" && savedStar != "Silver")
			{
				//===================================
				//  NEW STAR
				//===================================
				PlayerPrefs.SetString(key, "Silver");
				PlayerPrefs.SetInt(newStarKey, 1);
			}
			
			//===================================
			//  ZERO GOLD STREAK
			//===================================
			SetStats("Stat/GoldStreakCount", 0);
			
			//===================================
			//  UPDATE STARS SILVER
			//===================================
			UpdateStats("Stat/StarsSilver", 1);			
			
			StartCoroutine(SetRewardIndicator(false, true, false));
			
			reward = GameObject.Find("RewardSilver").transform;
		}
		
		//===================================
		//  BRONZE
		//===================================
		else if(clock.Seconds >= clock.BronzeTime)
		{			
			//===================================
			//  CHECK IF ALREADY HAVE STAR
			//===================================
			if(savedStar != "Gold" && savedStar != "Silver" && savedStar != "Bronze")
			{
				//===================================
				//  NEW STAR
				//===================================
				PlayerPrefs.SetString(key, "Bronze");
				PlayerPrefs.SetInt(newStarKey, 1);
			}
			
			//===================================
			//  ZERO GOLD STREAK
			//===================================
			SetStats("Stat/GoldStreakCount", 0);
			
			//===================================
			//  UPDATE STARS BRONZE
			//===================================
			UpdateStats("Stat/StarsBronze", 1);			
			
			//===================================
			//  SHOW TIME RESULT INDICATOR
			//===================================
			StartCoroutine(SetRewardIndicator(false, false, true));
			
			reward = GameObject.Find("RewardBronze").transform;
		}
		
		else			
			reward = null;
		
		return reward;		
	}
	
	//=======================================
	//  METHOD TO SET REWARD INDICATOR UI
	//=======================================
	IEnumerator SetRewardIndicator(bool gold, bool silver, bool bronze)
	{
		Transform rewardBar = null;
		
		//===================================
		//  STAR GOLD
		//===================================
		GameObject.Find("StarEarnedGold").transform.localScale = new Vector3(
			GameObject.Find("StarEarnedGold").transform.localScale.x,
			(gold) ? 1 : 0,
			GameObject.Find("StarEarnedGold").transform.localScale.z
		);

		//===================================
		//  STAR SILVER
		//===================================
		GameObject.Find("StarEarnedSilver").transform.localScale = new Vector3(
			GameObject.Find("StarEarnedSilver").transform.localScale.x,
			(silver) ? 1 : 0,
			GameObject.Find("StarEarnedSilver").transform.localScale.z
		);

		//===================================
		//  STAR BRONZE
		//===================================
		GameObject.Find("StarEarnedBronze").transform.localScale = new Vector3(
			GameObject.Find("StarEarnedBronze").transform.localScale.x,
			(bronze) ? 1 : 0,
			GameObject.Find("StarEarnedBronze").transform.localScale.z
		);

		//===================================
		//  SET SCALE TO 0
		//===================================
		rewardBar = GameObject.Find("RewardBar").transform;
		rewardBar.localScale = new Vector3(0, rewardBar.localScale.y, rewardBar.localScale.z);
		
		while(rewardBar.localScale.x < 1.0f)
		{
			rewardBar.localScale = new Vector3(rewardBar.localScale.x + Time.deltaTime * 2, rewardBar.localScale.y, rewardBar.localScale.z);
			yield return null;
		}
		rewardBar.localScale = new Vector3(1, rewardBar.localScale.y, rewardBar.localScale.z);		
	}		
	
	/// <summary>
	/// Sets the field directly, which skips the Completed setter's test. The result shown still
	/// depends only on the clock: LevelCompleted shows success if seconds are 0 or more.
	/// </summary>
	public virtual void LevelFailed()
	{
		completed = 0;
		StartCoroutine(LevelCompleted());
	}
	
	//===================================
	//  PAUSE GAME
	//===================================
    public virtual IEnumerator PauseGame()
	{
		// The clock stops for as long as the pause menu is open. Resuming restarts it, while the
		// menu and restart buttons change the scene instead.
		clock.TimerActive = false;
		yield return StartCoroutine(HandleInGameMenu(pauseMenu));
		clock.TimerActive = true;
	}
	
	//===================================
	//  PAUSE MENU INPUTS & SCROLL
	//===================================
	IEnumerator HandleInGameMenu(GameObject gameMenu)
	{
		Ray ray;
		RaycastHit hit;
		
		string hitName = null;
		
		//===================================
		//  SHOW UI
		//===================================
		gameMenu.SetActive(true);
		
		//===================================
		//  SCROLL BACKGROUND
		//===================================
		StartCoroutine((gameMenu.GetComponentInChildren(typeof(Scroll)) as Scroll).DoScroll());

		// Waits one frame before reading input. GetMouseButtonDown stays true for the whole frame
		// of a press, so without this the click that opened the menu could also press a button
		// under it.
		yield return null;

		//===================================
		//  GET INPUTS
		//===================================
		while(true)
		{
			//===================================
			//  ON MOUSE CLICK
			//===================================
			if(Input.GetMouseButtonDown(0))
			{
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				if(Physics.Raycast(ray, out hit))
				{
					hitName = hit.transform.name;
					
					//===================================
					//  MENU BUTTON
					//===================================
					if(hitName == "MenuButton")
					{
						// The scene loads after this frame, and the break still hides the menu
						// first.
						LoadMenu();
						break;
					}
					
					//===================================
					//  RESTART BUTTON
					//===================================
					else if(hitName == "RestartButton")
					{
						//===================================
						//  UPDATE GAMES RESTARTED
						//===================================
						UpdateStats("Stat/GamesRestarted", 1);
						
						RestartLevel();
						break;
					}
					
					//===================================
					//  RESUME BUTTON
					//===================================
					else if(hitName == "ResumeButton")
					{
						//===================================
						//  CLOSE UI
						//===================================
						break;
					}
					
					//===================================
					//  PEEK BUTTON
					//===================================
					else if(hitName == "PeekButton")
					{
						//===================================
						//  CLOSE UI
						//===================================
						gameMenu.SetActive(false);
						
						// Holds the menu hidden until the button is released, then shows it again
						// and goes on polling.
						while(Input.GetMouseButton(0))
							yield return null;
						
						gameMenu.SetActive(true);
					}
				}				
			}
			
			yield return null;
		}
		
		//===================================
		//  CLOSE UI
		//===================================
		gameMenu.SetActive(false);

		yield return null;
	}
	
	//===================================
	//  LOAD MENU LEVEL
	//===================================
	void LoadMenu()
	{
		Application.LoadLevel(levelMenuName);
	}
	
	//===================================
	//  RESTART THE CURRENT LEVEL
	//===================================
	void RestartLevel()
	{
		// Reloads the current scene by its build index.
		Application.LoadLevel(Application.loadedLevel);
	}	
	
	//===================================
	//  UPDATE STATS
	//===================================
	void UpdateStats(string key, int amountToAdd)
	{
		if(!PlayerPrefs.HasKey(key))
			PlayerPrefs.SetInt(key, amountToAdd);
		else
			PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amountToAdd);
	}
	//===================================
	//  GET STATS
	//===================================
    int GetStats(string key)
	{
		// Absent keys read as 0, so comparisons with them need no extra setup.
		if(!PlayerPrefs.HasKey(key))
			return 0;
		else
			return PlayerPrefs.GetInt(key);		
	}	
	//===================================
	//  SET STATS
	//===================================
	void SetStats(string key, int amount)
	{
		PlayerPrefs.SetInt(key, amount);
	}
	
	//===================================
	//  PROPERTIES
	//===================================
	public virtual int Total
	{
		get { return total;	}
		set { total = value;	}
	}
	
	/// <summary>
	/// Each assignment equal to Total starts LevelCompleted, so assigning that value twice starts
	/// it twice. For example, with Total 5, setting Completed to 5 ends the level, while 4 does
	/// nothing.
	/// </summary>
	public virtual int Completed
	{
		get { return completed;	}
		set
		{
			completed = value;
			if(completed == total) StartCoroutine(LevelCompleted());
		}
	}
}
