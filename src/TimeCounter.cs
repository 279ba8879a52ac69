/*
 * Accumulates total play time in Stat/TotalTime, adding one second and saving it each second while
 * the object exists.
 */
using UnityEngine;
using System.Collections;

public class TimeCounter : MonoBehaviour {

    public IEnumerator Start () {
        int seconds = 0;

        // Creates the key at 0 on first run.
        if (!PlayerPrefs.HasKey("Stat/TotalTime"))
            PlayerPrefs.SetInt("Stat/TotalTime", 0);

        seconds = PlayerPrefs.GetInt("Stat/TotalTime");
        while (true) {
            yield return new WaitForSeconds(1f);
            seconds += 1;
            PlayerPrefs.SetInt("Stat/TotalTime", seconds);
        }
	}
}
