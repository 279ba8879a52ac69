/*
 * Drives one level button on a level select screen from its saved state in PlayerPrefs. The state
 * is stored under Game/<object name>/State as no key (locked), Opening, Open, Sealed or Complete.
 * Awake builds the keys, opens the level if it is marked to start open, and marks the next stage
 * as Opening once this one has a star or is complete. Start then picks the matching look; for an
 * Opening level it pans the main camera to the button and plays a flip that saves the new state. A
 * flag under Game/NewStar triggers a shrinking star animation on the level last played.
 */
using UnityEngine;
using System;
using System.Collections;

public class LevelController : MonoBehaviour {
    public bool openAtStart = false;
    public string nextStage;
    public string openSpriteName;
    public string lockedSpriteName;
    public string completeSpriteName;
    //variables for challengeable levels
    public bool challengeLevel;
    public int challengeCost;
    public GameObject seal;
    public GameObject cost;
    public tk2dTextMesh costText;

    private tk2dTextMesh number;
    /// <summary>
    /// Colours are given as 0–255 values and scaled by newColor, so an alpha of 255 becomes 1.
    /// </summary>
    private static Color locked_color = newColor(87, 9, 9, 255);
    private static Color open_color = newColor(85, 0, 0, 255);
    private string keyLevelState, keyLevelStar, keyLevelNewStar, keyChallengeSeal;
    /// <summary>
    /// openingLevel is true only while OpenLevel animates, and it makes Open, Sealed and Complete
    /// report false during that time.
    /// </summary>
    private bool openingLevel = false, touched;

    public void Awake(){
        Transform t = transform.FindChild("Number");
        if(t != null)
            number = (tk2dTextMesh)t.GetComponent(typeof(tk2dTextMesh));

        // The keys depend on the GameObject name, so two buttons with the same name share one
        // saved state.
        keyLevelState = "Game/" + name + "/State";
        keyLevelStar = "Game/" + name + "/Star";
        keyLevelNewStar = "Game/NewStar";
        keyChallengeSeal = "Game/" + name + "/Seal";
        
        if (this.Locked() && this.openAtStart)
            PlayerPrefs.SetString(keyLevelState, "Open");

        // The next stage is written only when it has no state yet, so a stage that is already open
        // or complete is never moved back to Opening.
        if (nextStage != String.Empty)
            if ((this.Open() && PlayerPrefs.HasKey(keyLevelStar))
              || this.Complete()){
                if (!PlayerPrefs.HasKey("Game/" + nextStage + "/State"))
                    PlayerPrefs.SetString("Game/" + nextStage + "/State", "Opening");

        }
    }

	public IEnumerator Start(){
        float timer = 0f;

        // The branches are exclusive and follow the saved string; an unknown value matches none of
        // them and leaves the button as placed in the scene.
        if (Locked())
            SetLocked();
        else if (Opening()) {
            // Waits 0.9 seconds before panning; a press during that pause is remembered in
            // touched, which stops the camera pan at once.
            timer = 0.9f;
            while (timer > 0){
                timer -= Time.deltaTime;
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                    touched = true;
                yield return null;
            }

            // Both coroutines are awaited in order, so the pan finishes before the flip starts.
            yield return StartCoroutine(MoveCamIntoPosition());
            yield return StartCoroutine(OpenLevel());

        } else if (Open()) {
            SetOpen();
            SetStar();
            // The star award plays only on the button of the level last played, and only while the
            // new star flag is 1.
            if (NewStar() && IsLastLevelPlayed())
                StartCoroutine(DoStarAward());
        } else if (Sealed()) {
            SetOpen();
            SetSeal();
        } else if (Complete()) {
            SetComplete();
        }
    }

    private bool Locked() {
        // Any saved value, even an empty string, counts as not locked.
        return !PlayerPrefs.HasKey(keyLevelState);
    }

    private bool Opening() {
        // GetString returns an empty string for a missing key, so a locked level is never Opening.
        return PlayerPrefs.GetString(keyLevelState) == "Opening";
    }

    public Boolean Open() {
        string v;
        if (!openingLevel && PlayerPrefs.HasKey(keyLevelState)) {
            v = PlayerPrefs.GetString(keyLevelState);
            if (v == "Open")
                return true;
        }

        return false;
    }

    public Boolean Sealed() {
        string v;
        if (!openingLevel && PlayerPrefs.HasKey(keyLevelState)) {
            v = PlayerPrefs.GetString(keyLevelState);
            if (v == "Sealed")
                return true;
        }

        return false;
    }

    public Boolean Complete() {
        string v;
        if (!openingLevel && PlayerPrefs.HasKey(keyLevelState)) {
            v = PlayerPrefs.GetString(keyLevelState);
            if (v == "Complete")
                return true;
        }

        return false;
    }

    private void SetLocked() {
        ((tk2dSprite)this.GetComponent(typeof(tk2dSprite))).SetSprite(lockedSpriteName);
        if (number != null){
            number.color = locked_color;
            number.Commit();
        }
    }

    private void SetOpen() {
        ((tk2dSprite)this.GetComponent(typeof(tk2dSprite))).SetSprite(openSpriteName);
        if (number != null){
            number.color = open_color;
            number.Commit();
        }
    }

    private void SetSeal() {
        seal.SetActive(true);
        cost.SetActive(true);
        // The format ###,000 always shows at least three digits and adds group separators: 50
        // becomes 050 and 1500 becomes 1,500.
        costText.text = challengeCost.ToString("###,000");
    }

    private void SetComplete() {
        ((tk2dSprite)this.GetComponent(typeof(tk2dSprite))).SetSprite(completeSpriteName);
        if (number != null){
            number.color = open_color;
            number.Commit();
        }
    }

    private void SetStar() {
        string v;
        // The saved star string is used directly as the sprite name for every child named Star.
        if (PlayerPrefs.HasKey(keyLevelStar)) {
            v = PlayerPrefs.GetString(keyLevelStar);
            foreach(Transform child in transform) {
                if (child.name == "Star"){
                    child.gameObject.SetActive(true);
                    ((tk2dSprite)child.GetComponent(typeof(tk2dSprite)))
                        .SetSprite(v);
                }
            }
        }
    }

    private IEnumerator MoveCamIntoPosition(){
        Transform camTransform = Camera.main.transform;
        // The target is the transform x plus half the renderer's world width, minus 29. For
        // example, a button at x 40 with a renderer 4 units wide gives 40 + 2 − 29 = 13.
        float targetX = transform.position.x
                + (renderer.bounds.size.x / 2f)
                - 29f;

        // The camera is never moved left; if it is already at or past the target, nothing is
        // saved.
        if (camTransform.position.x >= targetX) {
            yield break;
        }

        // The target is saved under Game/MenuPos before panning, even if a press later cuts the
        // pan short.
        PlayerPrefs.SetFloat("Game/MenuPos", targetX);
        while (camTransform.position.x < targetX
          && !(Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
          && touched == false) {

            // Lerping toward targetX + 0.5 instead of targetX lets the camera pass the target in
            // finite time rather than approaching it forever; the snap after the loop then places
            // it exactly.
            camTransform.position = new Vector3(
                Mathf.Lerp(camTransform.position.x, targetX+0.5f,
                    Time.deltaTime * 4f),
                camTransform.position.y, camTransform.position.z
            );
            yield return null;
        }

        camTransform.position = new Vector3(targetX,
                camTransform.position.y, camTransform.position.z);

    }

    private IEnumerator OpenLevel(){
        float degree = 0f;
        float speed = 120;

        openingLevel = true;

        if (NewStar())
            yield return new WaitForSeconds(1f);

        // The new state is saved before the animation, so leaving the scene mid-flip still keeps
        // the level open or sealed.
        PlayerPrefs.SetString(keyLevelState,
                (!challengeLevel)?"Open":"Sealed");
        PlayerPrefs.SetInt(keyChallengeSeal, challengeCost);

        // The button shows the locked face for the first half of the flip. At 120 degrees per
        // second it turns to −90 in 0.75 seconds, swaps to the open look while edge-on, and turns
        // back in another 0.75 seconds.
        this.SetLocked();
        transform.rotation = Quaternion.Euler(degree,
                transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
        while(degree > -90) {
            degree -= speed * Time.deltaTime;
            transform.rotation = Quaternion.Euler(degree,
                    transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
            yield return null;
        }

        this.SetOpen();
        if (challengeLevel)
            this.SetSeal();
        
        degree = -90;
        while(degree < 0) {
            degree += speed * Time.deltaTime;
            transform.rotation = Quaternion.Euler(degree,
                    transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
            yield return null;
        }
        // Snaps to exactly 0 because the last step usually overshoots.
        transform.rotation = Quaternion.Euler(0f,
                    transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
        openingLevel = false;
    }

    private static Color newColor(int r, int g, int b, int a) {
        // For example, newColor(87, 9, 9, 255) gives about (0.341, 0.035, 0.035, 1).
        return new Color(r/255f, g/255f,
                b/255f, a/255f);
    }

    private bool NewStar(){
        bool v = PlayerPrefs.HasKey(keyLevelNewStar);
        if (v) {
            v = PlayerPrefs.GetInt(keyLevelNewStar)==1;
        }
        return v;
    }

    private bool IsLastLevelPlayed(){
        bool v = PlayerPrefs.HasKey("Game/LastLevelPlayed");
        if (v) {
            v = PlayerPrefs.GetString("Game/LastLevelPlayed") == this.name;
        }
        return v;
    }
    private IEnumerator DoStarAward(){
        float duration = 0.75f, size = 10f,
                speed = 0.1f, initZ = 0f;
        Transform star = null;
        // The flag is cleared first, so the award plays only once, even if there is no Star child.
        PlayerPrefs.SetInt(keyLevelNewStar, 0);

        // The speed is 10 / 0.75 ≈ 13.3 scale units per second, so shrinking from 10 to 0.95 takes
        // about 0.68 seconds.
        speed = size / duration;
        star = transform.FindChild("Star");
        if (star != null) {
            star.localScale = new Vector3(size, size, star.localScale.z);
            initZ = star.position.z;
            // The star moves to z −2 for the award, and its saved z is restored afterwards.
            star.position = new Vector3(star.position.x,
                    star.position.y, -2f);

            while(star.localScale.x > 0.95f){
                star.localScale = new Vector3(star.localScale.x
                        - (Time.deltaTime * speed), star.localScale.y, star.localScale.z);
                star.localScale = new Vector3(star.localScale.x,
                        star.localScale.y - (Time.deltaTime * speed), star.localScale.z);
                yield return null;
            }

            star.localScale = new Vector3(1f, 1f, star.localScale.z);
            star.position = new Vector3(star.position.x,
                    star.position.y, initZ);
        }
    }

    public int SealCost {
        // Reads 0 when no cost has been saved.
        get { return PlayerPrefs.GetInt(keyChallengeSeal); }
        set { PlayerPrefs.SetInt(keyChallengeSeal, value); }
    }
}
