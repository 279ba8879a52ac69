/*
 * Runs a level countdown and draws it as a pie of slices: eight minute slices at 45° steps and
 * sixty second slices at 6° steps, switched on to match the remaining seconds. Start sets the
 * budget from difficulty and best time, turns the bronze, silver and gold flags to their
 * thresholds, builds the slices and then starts the CountDown coroutine. CountDown, AddTime and
 * SetTime all change the shared seconds field and redraw through ResetSlices. ResetSlices also
 * removes flags that have been passed. When the count ends, GameManager.LevelFailed is called.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Clock : MonoBehaviour
{
	public bool TimerActive;

	public Transform clockPaused;

	public GameObject secondsPrefab;

	public GameObject minutesPrefab;

	public GameObject spacer;

	public int bestCompletionTime;

	public int difficultyLevel;

	public GameObject bronzeFlag;

	public GameObject silverFlag;

	public GameObject goldFlag;

	private int seconds;

	private int initSeconds;

	private int bronzeTime;

	private int silverTime;

	private int goldTime;

	[NonSerialized]
	private static int MAX_MINUTES = 8;

	[NonSerialized]
	private static int MAX_SECONDS = 60;

	[NonSerialized]
	private static int LOW_TIME = 6;

	[NonSerialized]
	private static int VIBRATE_TIME = 2;

	private GameObject[] minuteSlices;

	private GameObject[] secondSlices;

	private bool lowTimeAlert;

	public virtual void Start()
	{
		CalculateTimeAllocations();
		SetFlags();
		CreateSlices();
		SetLowTimeIndicator();
		ResetSlices();
		StartCoroutine(CountDown());
	}

	private void CalculateTimeAllocations()
	{
		// Difficulty picks a grace period and flag thresholds. For example, level 2 with
		// bestCompletionTime 30 gives 37 seconds and flags at 0, 2 and 4. Any other level leaves
		// seconds and the thresholds unchanged.
		switch (difficultyLevel)
		{
			case 0:
				SetTimers(12);
				SetFlagTimers(0, 3, 6);
				break;
			case 1:
				SetTimers(10);
				SetFlagTimers(0, 3, 6);
				break;
			case 2:
				SetTimers(7);
				SetFlagTimers(0, 2, 4);
				break;
			case 3:
				SetTimers(3);
				SetFlagTimers(0, 0, 2);
				break;
			case 4:
				SetTimers(0);
				SetFlagTimers(0, 0, 0);
				break;
		}
		initSeconds = seconds;
	}

	private void SetTimers(int grace)
	{
		seconds = bestCompletionTime + grace;
		initSeconds = seconds;
	}

	private void SetFlagTimers(int bronze, int silver, int gold)
	{
		bronzeTime = bronze;
		silverTime = silver;
		goldTime = gold;
	}

	private void SetFlags()
	{
		// Each second spans 6°, so a flag turns to its threshold's slice, and the extra -3°
		// centres it in that slice. For example, goldTime 4 gives -27°.
		bronzeFlag.transform.Rotate(0, 0, -bronzeTime * 6 - 3);
		silverFlag.transform.Rotate(0, 0, -silverTime * 6 - 3);
		goldFlag.transform.Rotate(0, 0, -goldTime * 6 - 3);
		Vector3 position = bronzeFlag.transform.position;
		// Pushes bronze 1 unit and silver 0.5 unit along z relative to gold, so overlapping flags
		// keep a fixed layer order.
		position.z += 1f;
		bronzeFlag.transform.position = position;
		position = silverFlag.transform.position;
		position.z += 0.5f;
		silverFlag.transform.position = position;
	}

	private void CreateSlices()
	{
		minuteSlices = new GameObject[MAX_MINUTES];
		for (int i = 0; i < MAX_MINUTES; i++)
		{
			minuteSlices[i] = (GameObject)Instantiate(minutesPrefab, transform.position, Quaternion.identity);
			minuteSlices[i].transform.parent = transform;
			minuteSlices[i].transform.Rotate(0, 0, -i * 45);
			Vector3 position = minuteSlices[i].transform.position;
			// Each slice gets its own small z step, so overlapping slices never share a depth.
			// Minute slices sit 0.7 further back than second slices.
			position.z -= 0.8f + 0.01f * i;
			minuteSlices[i].transform.position = position;
		}
		secondSlices = new GameObject[MAX_SECONDS];
		for (int i = 0; i < MAX_SECONDS; i++)
		{
			secondSlices[i] = (GameObject)Instantiate(secondsPrefab, transform.position, Quaternion.identity);
			secondSlices[i].transform.parent = transform;
			secondSlices[i].transform.Rotate(0, 0, -i * 6);
			Vector3 position = secondSlices[i].transform.position;
			position.z -= 0.1f + 0.01f * i;
			secondSlices[i].transform.position = position;
		}
	}

	private void ResetSlices()
	{
		// For example, 130 seconds gives 2 minute slices and 10 second slices switched on, and all
		// the others switched off.
		int minutes = seconds / MAX_SECONDS;
		int remainder = seconds % MAX_SECONDS;
		for (int i = 0; i < minutes; i++)
		{
			minuteSlices[i].SetActive(true);
		}
		for (int i = minutes; i < MAX_MINUTES; i++)
		{
			minuteSlices[i].SetActive(false);
		}
		for (int i = 0; i < remainder; i++)
		{
			secondSlices[i].SetActive(true);
		}
		for (int i = remainder; i < MAX_SECONDS; i++)
		{
			secondSlices[i].SetActive(false);
		}
		if (minutes > 0)
		{
			spacer.SetActive(true);
		}
		else
		{
			spacer.SetActive(false);
		}
		// A flag goes once seconds drops below its threshold. GetRidOfFlag ignores flags it
		// already renamed, so calling it again on every tick is harmless.
		if (seconds < goldTime)
		{
			StartCoroutine(GetRidOfFlag(goldFlag));
		}
		if (seconds < silverTime)
		{
			StartCoroutine(GetRidOfFlag(silverFlag));
		}
		if (seconds < bronzeTime)
		{
			StartCoroutine(GetRidOfFlag(bronzeFlag));
		}
		SetExtraTimeIndicator();
	}

	private IEnumerator GetRidOfFlag(GameObject flag)
	{
		if (flag.name != "GONE")
		{
			flag.name = "GONE";
			// Grows the flag by one unit per second until it is 1.2 wide, then hides it. Starting
			// from scale 1, this takes about 0.2 seconds.
			while (flag.transform.localScale.x < 1.2f)
			{
				Vector3 localScale = flag.transform.localScale;
				localScale.x += Time.deltaTime;
				localScale.y += Time.deltaTime;
				flag.transform.localScale = localScale;
				yield return null;
			}
			flag.SetActive(false);
		}
	}

	private IEnumerator CountDown()
	{
		// count holds the time left in the current second. Adding 1 after it goes below zero
		// carries the overshoot into the next second, so ticks do not drift.
		float count = 1f;
		while (seconds >= 0)
		{
			ResetSlices();
			while (count > 0f)
			{
				// While paused, this yields every step without draining count and starts a
				// ClockPaused pulse each time.
				while (!TimerActive)
				{
					StartCoroutine(ClockPaused(true));
					yield return typeof(WaitForFixedUpdate);
				}
				StartCoroutine(ClockPaused(false));
				count -= Time.deltaTime;
				yield return typeof(WaitForFixedUpdate);
			}
			count += 1f;
			seconds--;
			// Once less than a minute remains, the first seven second slices are painted red.
			if (seconds < MAX_SECONDS)
			{
				SetLowTimeIndicator();
			}
			if (!lowTimeAlert && seconds <= LOW_TIME)
			{
				StartCoroutine(GoCrazyOnLowTime());
				lowTimeAlert = true;
			}
		}
		// The outer loop ends only after seconds reaches -1, so this check always passes when it
		// is reached.
		if (seconds <= 0)
		{
			TimeHasRunOut();
		}
	}

	private IEnumerator ClockPaused(bool paused)
	{
		float scaleStep = 0.2f;
		if (paused)
		{
			clockPaused.gameObject.SetActive(true);
			// The exact scale values act as the pulse's state. Scale 1, set on resume, jumps to
			// 0.88. Scale 0.88 ramps up and settles at 1.12, and scale 1.12 ramps down to 0.88.
			// The 0.881 and 1.121 holds and the mid-ramp scales match no branch, so calls started
			// every paused frame do nothing until a step ends.
			if (clockPaused.localScale.x == 1.12f)
			{
				// The activeSelf test stops the ramp as soon as a resume hides the indicator.
				while (clockPaused.localScale.x > 0.9f && clockPaused.gameObject.activeSelf)
				{
					Vector3 localScale = clockPaused.localScale;
					localScale.x -= Time.deltaTime * scaleStep;
					localScale.y -= Time.deltaTime * scaleStep;
					clockPaused.localScale = localScale;
					yield return null;
				}
				clockPaused.localScale = new Vector3(0.881f, 0.881f, clockPaused.localScale.z);
				yield return new WaitForSeconds(0.2f);
				clockPaused.localScale = new Vector3(0.88f, 0.88f, clockPaused.localScale.z);
			}
			else if (clockPaused.localScale.x == 0.88f)
			{
				while (clockPaused.localScale.x < 1.1f && clockPaused.gameObject.activeSelf)
				{
					Vector3 localScale = clockPaused.localScale;
					localScale.x += Time.deltaTime * scaleStep;
					localScale.y += Time.deltaTime * scaleStep;
					clockPaused.localScale = localScale;
					yield return null;
				}
				clockPaused.localScale = new Vector3(1.121f, 1.121f, clockPaused.localScale.z);
				yield return new WaitForSeconds(0.2f);
				clockPaused.localScale = new Vector3(1.12f, 1.12f, clockPaused.localScale.z);
			}
			else if (clockPaused.localScale.x == 1f)
			{
				clockPaused.localScale = new Vector3(0.88f, 0.88f, clockPaused.localScale.z);
			}
		}
		else
		{
			clockPaused.gameObject.SetActive(false);
			clockPaused.localScale = new Vector3(1f, 1f, clockPaused.localScale.z);
		}
	}

	private void SetLowTimeIndicator()
	{
		if (seconds < MAX_SECONDS)
		{
			// The loop includes LOW_TIME, so slices 0 to 6 turn red.
			for (int i = 0; i <= LOW_TIME; i++)
			{
				((tk2dSprite)secondSlices[i].GetComponent(typeof(tk2dSprite)))
					.SetSprite("second_slice_red");
			}
		}
	}

	private void SetExtraTimeIndicator()
	{
		// Colours the added span blue, ending at the current remainder. For example, with
		// initSeconds 37, AddTime(5) gives seconds 42 and slices 37 to 42 turn blue.
		if (seconds > initSeconds)
		{
			int extra = seconds - initSeconds;
			int end = seconds % MAX_SECONDS;
			int start = Mathf.Clamp(end - extra, 0, MAX_SECONDS);
			for (int i = start; i <= end; i++)
			{
				((tk2dSprite)secondSlices[i].GetComponent(typeof(tk2dSprite)))
					.SetSprite("second_slice_blue");
			}
		}
	}

	private IEnumerator GoCrazyOnLowTime()
	{
		bool growing = false;
		// The first vibration comes 4 seconds after the pulsing starts, and another follows every
		// second after that.
		float timer = LOW_TIME - VIBRATE_TIME;
		// Stops pulsing when paused; clearing the flag lets the next tick after resuming restart it.
		while (seconds >= 0 && TimerActive)
		{
			if (growing)
			{
				if (transform.localScale.x < 1.1f)
				{
					Vector3 localScale = transform.localScale;
					// The pulse speed grows as time runs out. It is 0 at 6 seconds, half speed at
					// 3 and full speed at 0.
					localScale.x += Time.deltaTime * (LOW_TIME - seconds) / LOW_TIME;
					localScale.y += Time.deltaTime * (LOW_TIME - seconds) / LOW_TIME;
					transform.localScale = localScale;
				}
				else
				{
					growing = false;
				}
			}
			else if (transform.localScale.x > 0.9f)
			{
				Vector3 localScale = transform.localScale;
				localScale.x -= Time.deltaTime * (LOW_TIME - seconds) / LOW_TIME;
				localScale.y -= Time.deltaTime * (LOW_TIME - seconds) / LOW_TIME;
				transform.localScale = localScale;
			}
			else
			{
				growing = true;
			}
			timer -= Time.deltaTime;
			if (timer < 0f)
			{
				Handheld.Vibrate();
				timer = 1f;
			}
			yield return null;
		}
		lowTimeAlert = false;
	}

	private void TimeHasRunOut()
	{
		((GameManager)
			GameObject.Find("GameManager")
				.GetComponent(typeof(GameManager)))
			.LevelFailed();
	}

	/// <summary>
	/// Redraws at once instead of waiting for the next tick. A negative amount takes time away.
	/// </summary>
	public virtual void AddTime(int amount)
	{
		seconds += amount;
		ResetSlices();
	}

	public virtual void SetTime(int secs)
	{
		seconds = secs;
		ResetSlices();
	}

	public virtual int Seconds
	{
		get
		{
			return seconds;
		}
	}

	public virtual int InitSeconds
	{
		get
		{
			return initSeconds;
		}
	}

	public virtual int GoldTime
	{
		get
		{
			return goldTime;
		}
	}

	public virtual int SilverTime
	{
		get
		{
			return silverTime;
		}
	}

	public virtual int BronzeTime
	{
		get
		{
			return bronzeTime;
		}
	}
}
