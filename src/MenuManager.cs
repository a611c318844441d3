/*
 * Shows the stored coin count in coinText on Start and again whenever updateCoinText is called.
 */
using UnityEngine.UI;
using MIROVIA.Common.Unity;

public class MenuManager : SingletonBehaviour<MenuManager> {

    public Text coinText;

    void Start()
    {
        updateCoinText();
    }

    public void updateCoinText()
    {
        coinText.text = string.Empty + CoinManager.Instance.GetCoins();
    }
}
