/*
 * Marks every listed level as Open in PlayerPrefs and gives each one a random Gold, Silver or
 * Bronze star, using the same key layout as LevelController.
 */
using UnityEngine;

public class TestOpenLevel : MonoBehaviour {

    public string[] level;

	public void Start () {
        int star;
        for(int i=0; i < level.Length; i++){
            PlayerPrefs.SetString("Game/" + level[i] + "/State", "Open");
            // The integer overload excludes the upper bound, so star is 0, 1 or 2.
            star = Random.Range(0, 3);
            if (star == 0)
                PlayerPrefs.SetString("Game/" + level[i] + "/Star", "Gold");
            else if (star == 1)
                PlayerPrefs.SetString("Game/" + level[i] + "/Star", "Silver");
            else if (star == 2)
                PlayerPrefs.SetString("Game/" + level[i] + "/Star", "Bronze");
            
        }
	}
}
