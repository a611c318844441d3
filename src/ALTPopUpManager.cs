/*
 * Keeps a single manager that spawns dialogs from the altPopup prefab as its children and stacks
 * them so that only the newest is visible. Each createPopUp overload picks the button layout by
 * argument count: five arguments give yes/no/cancel, four give yes/no and three give ok. Each one
 * shows the new dialog, hides the previous top and pushes the new one. removePopUp pops and
 * destroys the top and re-activates the one beneath it, so each remove pairs with an earlier
 * create.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ALTPopUpManager : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; any later manager destroys its own GameObject and leaves this
    /// pointing at the first one.
    /// </summary>
    public static ALTPopUpManager Instance;

    public GameObject altPopup;

    private Stack sPopup = new Stack();

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public void createPopUp(string title, string content, UnityAction yesEvent, UnityAction noEvent, UnityAction cancelEvent)
    {
        GameObject go = Instantiate(altPopup, Vector3.zero, altPopup.transform.rotation);
        ALTPopUp pAltPopup = go.GetComponent<ALTPopUp>();

        pAltPopup.createYesNoCancel(title, content, yesEvent, noEvent, cancelEvent);


        // Passing false for worldPositionStays keeps the prefab's local layout when it is placed
        // under this transform.
        go.transform.SetParent(transform, false);
        pAltPopup.showPopUp();


        if (sPopup.Count > 0)
        {
            GameObject prev = sPopup.Peek() as GameObject;
            prev.SetActive(false);
        }

        sPopup.Push(go);
    }

    public void createPopUp(string title, string content, UnityAction yesEvent, UnityAction noEvent)
    {
        GameObject go = Instantiate(altPopup, Vector3.zero, altPopup.transform.rotation);
        ALTPopUp pAltPopup = go.GetComponent<ALTPopUp>();

        pAltPopup.createYesNo(title, content, yesEvent, noEvent);


        go.transform.SetParent(transform, false);
        pAltPopup.showPopUp();


        if (sPopup.Count > 0)
        {
            GameObject prev = sPopup.Peek() as GameObject;
            prev.SetActive(false);
        }

        sPopup.Push(go);

    }

    public void createPopUp(string title, string content, UnityAction okEvent)
    {
        GameObject go = Instantiate(altPopup, Vector3.zero, altPopup.transform.rotation);
        ALTPopUp pAltPopup = go.GetComponent<ALTPopUp>();

        pAltPopup.createOK(title, content, okEvent);


        go.transform.SetParent(transform, false);
        pAltPopup.showPopUp();


        if (sPopup.Count > 0)
        {
            GameObject prev = sPopup.Peek() as GameObject;
            prev.SetActive(false);
        }

        sPopup.Push(go);

    }

    public void removePopUp()
    {
        // Pop on an empty stack throws InvalidOperationException, so a remove must follow a
        // matching create.
        GameObject go = sPopup.Pop() as GameObject;
        Destroy(go);


        if (sPopup.Count > 0)
        {
            GameObject prev = sPopup.Peek() as GameObject;
            prev.SetActive(true);
        }
    }

}
