/*
 * Shows and unlocks the cursor whenever the mouse moves, and hides and locks it after one second
 * without movement; with unlock set, it stays visible.
 */
using UnityEngine;

public class CursorHider : MonoBehaviour
{
    private float lastMouseMoveTime;
    public bool unlock = false;
    
    void Start()
    {
        if(unlock)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            lastMouseMoveTime = Time.time - 3;
        }
        else
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            // Backdating by 3 seconds exceeds the 1-second idle limit, so the cursor stays hidden
            // until the mouse first moves.
            lastMouseMoveTime = Time.time - 3;
        }
    }

    void Update()
    {
        // Check for mouse movement
        if (unlock || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            lastMouseMoveTime = Time.time;
        }

        // Check for inactivity
        if (!unlock && Time.time - lastMouseMoveTime >= 1f)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
}
