/*
 * Keyboard harness for the dialog manager: J, K and L open a yes/no/cancel, a yes/no or an ok
 * dialog titled "Hello". Every button handler logs its own name and then closes the top dialog.
 */
using UnityEngine;
using UnityEngine.Events;

public class TestALTPopUp : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // GetKeyDown is true only on the frame the key goes down, so holding a key opens one
        // dialog, while separate presses stack several.
        if (Input.GetKeyDown(KeyCode.J))
        {
            ALTPopUpManager.Instance.createPopUp("Hello", "Hello from yes no cancel", onBtnYes, onBtnNo, onBtnCancel);
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            ALTPopUpManager.Instance.createPopUp("Hello", "Hello from yes no", onBtnYes, onBtnNo);
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            ALTPopUpManager.Instance.createPopUp("Hello", "Hello from Ok", onBtnOk);
        }

    }

    private void onBtnYes()
    {
        print("Btn Yes!");
        ALTPopUpManager.Instance.removePopUp();
    }

    private void onBtnNo()
    {
        print("Btn no!");
        ALTPopUpManager.Instance.removePopUp();
    }

    private void onBtnCancel()
    {
        print("Btn cancel!");
        ALTPopUpManager.Instance.removePopUp();
    }

    private void onBtnOk()
    {
        print("Btn ok!");
        ALTPopUpManager.Instance.removePopUp();
    }
}
