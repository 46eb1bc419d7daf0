/*
 * Turns this object to face the main camera every frame, and logs an error on every frame if no
 * camera was found at start.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
    }

    void Update()
    {
        if (mainCamera != null)
        {
            transform.LookAt(mainCamera.transform);
        }
        else
        {
            Debug.LogError("Camera not found");
        }
        
    }
}
