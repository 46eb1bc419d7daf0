/*
 * Destroys its parent object, with all its children, when the player exits this trigger.
 */
using UnityEngine;

public class LevelDestructor : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
