/*
 * Integer codes naming the three dialog button layouts: yes/no/cancel, yes/no and ok.
 */
using UnityEngine;

public class ALTPopUpType : MonoBehaviour {

    public const int YES_NO_CANCEL = 0;
    public const int YES_NO = 1;
    public const int OK = 2;

}
