/*
 * Keeps the player's coin balance in PlayerPrefs under "Game/Coins" and shows it on a tk2dTextMesh
 * named Coins. Awake loads the balance, seeding 2250 on first run, and displays it. AddCoins and
 * RemoveCoins save and refresh after each change. RemoveCoins and CanSpend flash the
 * NotEnoughCoins object when the amount exceeds the balance.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CoinBar : MonoBehaviour
{
    private int coins;

    [System.NonSerialized]
    private static string key = "Game/Coins";
    
    public void Awake ()
    {
        LoadCoins();
        UpdateCoins();
    }
	
    private void LoadCoins()
    {
        if (PlayerPrefs.HasKey(key))
        {
	        coins = PlayerPrefs.GetInt(key);
        }else
        {
            coins = 2250;
            StoreCoins();
        }
    }
    
    private void StoreCoins()
    {
        PlayerPrefs.SetInt(key, coins);
    }
    
    public void UpdateCoins()
    {
        // Below 1000 it shows plain digits on the child Coins. From 1000 it finds any object named
        // Coins and formats with "###,000", so 2250 shows as "2,250" with the current culture's
        // separator.
        if (coins < 1000){
            ((tk2dTextMesh) transform.FindChild("Coins").GetComponent(typeof(tk2dTextMesh))).text = coins.ToString();
        }else{
            ((tk2dTextMesh) GameObject.Find("Coins").GetComponent(typeof(tk2dTextMesh))).text = coins.ToString("###,000");
        }
    }
    
    public void AddCoins (int amount)
    {
        coins += amount;
        StoreCoins();
        UpdateCoins();
    }
    
    public bool RemoveCoins (int amount)
    {
        // Spending exactly the balance is allowed and leaves 0.
        if (amount <= coins)
        {
            coins -= amount;
            StoreCoins();
            UpdateCoins();
            return true;
        }else
        {
            StartCoroutine(ShowNoCoins());
            Debug.Log("Show buy coins dialog");
            return false;
        }
    }
    
    private IEnumerator ShowNoCoins()
    {
        GameObject noCoins = GameObject.Find("NotEnoughCoins");
        // Moves the object to z -5 and back to z 100 four times, half a second each, about 4 s in
        // all.
        for (int i = 0; i < 4; i++)
        {
            Vector3 position = noCoins.transform.position;
            position.z = -5;
            noCoins.transform.position = position;
            yield return new WaitForSeconds(0.5f);
            position = noCoins.transform.position;
            position.z = 100;
            noCoins.transform.position = position;
            yield return new WaitForSeconds(0.5f);
        }
    }
	
	public bool CanSpend (int amount)
	{
	    // Performs the same check as RemoveCoins but deducts nothing.
	    if (amount <= coins)
	    {
	        return true;
	    }else
	    {
	        StartCoroutine(ShowNoCoins());
            Debug.Log("Show buy coins dialog");
            return false;
	    }
	}
}
