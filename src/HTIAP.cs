/*
 * Drives a coin store panel. Start wires its two buttons and hides the panel, and purcharse
 * records the coin amount before a purchase. The purchase callbacks report the outcome in an OK
 * dialog through ALTPopUpManager. On success the stored amount is passed to CoinManager, and on
 * failure it is reset to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class HTIAP : MonoBehaviour {

    public Button GetMoreButton;
    public Button CloseButton;

    /// <summary>
    /// Coins granted on the next success, so purcharse must run before onPurchaseSuccess or the
    /// last stored value is used.
    /// </summary>
    private int pAmount;

    // Use this for initialization
    void Start()
    {
        GetMoreButton.onClick.AddListener(onBtnGetMore);
        CloseButton.onClick.AddListener(onCloseButton);
        gameObject.SetActive(false);
    }

    public void purcharse(int amount)
    {
        SoundManager.SharedInstance.PlaySoundButton();
        pAmount = amount;
    }

    public void onPurchaseSuccess(UnityEngine.Purchasing.Product p)
    {
        ALTPopUpManager.Instance.createPopUp("Success", "Purchase Successed", onBtnYes);
        CoinManager.Instance.AddCoins(pAmount);
    }

    public void onPurchaseFailed(UnityEngine.Purchasing.Product p, UnityEngine.Purchasing.PurchaseFailureReason reason)
    {
        ALTPopUpManager.Instance.createPopUp("Failed", "Purchase Failed", onBtnYes);
        pAmount = 0;
    }

    private void onBtnYes()
    {
        print("Btn Yes!");
        SoundManager.SharedInstance.PlaySoundButton();
        ALTPopUpManager.Instance.removePopUp();
    }

    public void onBtnGetMore()
    {
        SoundManager.SharedInstance.PlaySoundButton();
        gameObject.SetActive(true);
        GetMoreButton.gameObject.SetActive(false);
    }


    public void onCloseButton()
    {
        SoundManager.SharedInstance.PlaySoundButton();
        gameObject.SetActive(false);
        GetMoreButton.gameObject.SetActive(true);
    }
}
