/*
 * Turns a roadside object 180 degrees about the vertical axis at start when LevelController's
 * direction flag for its lane is false; side true means the right lane.
 */
using UnityEngine;

public class SideRotation : MonoBehaviour
{
    [SerializeField]
    private bool side;

    // Start is called before the first frame update
    void Start()
    {
        //Right side is true
        if (side == true && LevelController.rightLaneDirection == false)
            transform.rotation = Quaternion.Euler(0, -180, 0);
        if (side == false && LevelController.leftLaneDirection == false)
            transform.rotation = Quaternion.Euler(0, -180, 0);
    }
}
