/*
 * Configures one instance of a dialog prefab: each create method writes the title and body text,
 * attaches the caller's click handlers, then hides all four buttons and re-shows only the ones its
 * layout uses. hideAllButtons also registers removePopUp on every button, so a click deactivates
 * the dialog as well as running the caller's handler. showPopUp and removePopUp only toggle the
 * GameObject's active state, and nothing is destroyed here.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ALTPopUp : MonoBehaviour {

    public Text textTitle;
    public Text textContent;

    public Button btnYes;
    public Button btnNo;
    public Button btnCancel;
    public Button btnOk;


    public void createYesNoCancel(string title, string content, UnityAction yesEvent,
        UnityAction noEvent, UnityAction cancelEvent)
    {
        textTitle.text = title;
        textContent.text = content;
        // Caller handlers are attached before hideAllButtons runs, so they are registered ahead of
        // the self-hiding listener on the same button.
        btnYes.onClick.AddListener(yesEvent);
        btnNo.onClick.AddListener(noEvent);
        btnCancel.onClick.AddListener(cancelEvent);

        hideAllButtons();



        btnYes.gameObject.SetActive(true);
        btnNo.gameObject.SetActive(true);
        btnCancel.gameObject.SetActive(true);
    }

    public void createYesNo(string title, string content, UnityAction yesEvent, UnityAction noEvent)
    {
        textTitle.text = title;
        textContent.text = content;
        btnYes.onClick.AddListener(yesEvent);
        btnNo.onClick.AddListener(noEvent);


        hideAllButtons();



        btnYes.gameObject.SetActive(true);
        btnNo.gameObject.SetActive(true);
    }

    public void createOK(string title, string content, UnityAction okEvent)
    {
        textTitle.text = title;
        textContent.text = content;
        btnOk.onClick.AddListener(okEvent);


        hideAllButtons();



        btnOk.gameObject.SetActive(true);
    }

    public void showPopUp()
    {
        gameObject.SetActive(true);
    }

    public void removePopUp()
    {
        gameObject.SetActive(false);
    }



    /// <summary>
    /// Listeners are added and never removed, so each call adds one more removePopUp handler to all
    /// four buttons, including ones left hidden.
    /// </summary>
    private void hideAllButtons()
    {


        btnYes.gameObject.SetActive(false);
        btnNo.gameObject.SetActive(false);
        btnCancel.gameObject.SetActive(false);
        btnOk.gameObject.SetActive(false);

        btnYes.onClick.AddListener(removePopUp);
        btnNo.onClick.AddListener(removePopUp);
        btnCancel.onClick.AddListener(removePopUp);
        btnOk.onClick.AddListener(removePopUp);

    }


    
}
