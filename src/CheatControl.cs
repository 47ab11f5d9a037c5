/*
 * Holds a cheat-panel open flag and an Inspector-editable button rectangle.
 */
using UnityEngine;

public class CheatControl : MonoBehaviour {
    public CheatControl()
    {
    }

    bool bCheatOpen;

    [SerializeField]
    Rect rectCheatBtn = new Rect(150, 5, 100, 45);
}
