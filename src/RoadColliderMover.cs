/*
 * Collects every LevelCollider-tagged transform at Start and, on the player's first entry into
 * this trigger, shifts each one 198.5 units along z. Colliders created after Start are not in the
 * array.
 */
using UnityEngine;

public class RoadColliderMover : MonoBehaviour {
    Transform[] colliders;

    private const float levelLength = 198.5f;

    bool disableTrigger;

    private void Start() {
        GameObject[] levelColliders = GameObject.FindGameObjectsWithTag("LevelCollider");
        colliders = new Transform[levelColliders.Length];

        for (int i = 0; i < levelColliders.Length; i++) {
            colliders[i] = levelColliders[i].transform;
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            if (disableTrigger)
                return;
            // Later entries are ignored, so one object moves the colliders only once.
            disableTrigger = true;
            MoveColliders();
        }
    }

    private void MoveColliders() {
        foreach (Transform collider in colliders) {
            Vector3 newPosition = collider.position;
            newPosition.z += levelLength;
            collider.position = newPosition;
        }
    }
}
