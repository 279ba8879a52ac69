/*
 * Shows one integer statistic from PlayerPrefs in a text mesh. When isTime is set, the value is
 * treated as seconds and the display keeps counting up once per second. Nothing is shown if the
 * key is missing.
 */
using UnityEngine;
using System.Collections;

public class LoadStat : MonoBehaviour {

    public string key;
    public bool isTime;

	public void Start(){
        // The format ###,##0 groups thousands and keeps one digit for zero: 12345 shows as 12,345
        // and 0 shows as 0.
        if (PlayerPrefs.HasKey(key))
            if (isTime)
                StartCoroutine(UpdateTime(PlayerPrefs.GetInt(key)));
            else
                ((tk2dTextMesh)GetComponent(typeof(tk2dTextMesh))).text =
                        PlayerPrefs.GetInt(key).ToString("###,##0");
    }

    private IEnumerator UpdateTime(int seconds){
        string text = null;
        int hours, mins, secs;

        while (true) {
            secs = seconds;
            // For example, 3725 seconds gives mins 62 and secs 5, then hours 1 and mins 2, shown
            // as 1h 2m 5s. Zero parts are dropped, so 3605 shows as 1h 5s.
            mins = seconds/60;
            secs -= (mins*60);
            hours = mins/60;
            mins -= (hours*60);

            text = string.Empty;
            if (hours > 0)
                text = hours + "h";
            if (mins > 0)
                if (text.Length > 0)
                    text += " " + mins + "m";
                else
                    text = mins + "m";
            if (text.Length > 0)
                text += " " + secs + "s";
            else
                text = secs + "s";

            ((tk2dTextMesh)GetComponent(typeof(tk2dTextMesh))).text = text;
            yield return new WaitForSeconds(1f);
            // Only the local copy advances; the stored value is left unchanged.
            seconds++;
        }
    }
}
