/*
 * Keeps the coin total in PlayerPrefs; AddCoins adds to the stored total and saves at once, and an
 * absent key counts as 0.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour {

    public static CoinManager Instance;

    private const string STR_COINS = "COINS";

    void Awake()
    {
        Instance = this;
    }

    public int GetCoins()
    {
        return PlayerPrefs.GetInt(STR_COINS);
    }

    public void AddCoins(int amount)
    {
        PlayerPrefs.SetInt(STR_COINS, GetCoins() + amount);
        PlayerPrefs.Save();
    }
}
