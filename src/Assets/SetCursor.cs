/*
 * Static helpers that either lock and hide the cursor or free and show it.
 */
using UnityEngine;

public class SetCursor : MonoBehaviour {
    public static void Locked()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public static void UnLocked()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
	
}
