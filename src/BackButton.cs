/*
 * On an Escape press, quits when quit is set, otherwise loads levelName when loadLevel is set.
 */
using UnityEngine;

[System.Serializable]
public class BackButton : MonoBehaviour
{
    public bool quit;
    public bool loadLevel;
    public string levelName;
    
	void Update ()
	{
	    if (Input.GetKeyDown(KeyCode.Escape))
	        if (quit)
	            Application.Quit();
	        else if (loadLevel)
	            Application.LoadLevel(levelName);
	}
}
