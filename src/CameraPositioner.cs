/*
 * Copies the target transform's world position and rotation onto this object every frame.
 */
using UnityEngine;

public class CameraPositioner : MonoBehaviour
{
    [SerializeField]
    private Transform Position;

    // Update is called once per frame
    void Update()
    {
        transform.position = Position.position;
        transform.rotation = Position.rotation;
    }
}
