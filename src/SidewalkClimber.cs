/*
 * Lifts the parent car by 0.27 units when this trigger enters a Sidewalk collider while the car
 * moves sideways toward this trigger's side at 1 unit/s or more. The parent's x velocity is cached
 * each frame for that check.
 */
using UnityEngine;

public class SidewalkClimber : MonoBehaviour
{
    [SerializeField]
    private bool side;
    private const float climbHeight = 0.27f;
    private static float speedToSidewalk = 1f;
    private float velocityX;

    void Update()
    {
        velocityX = transform.parent.GetComponent<Rigidbody>().velocity.x;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Sidewalk"))
        {
            Debug.Log(velocityX);
            // side true expects motion toward +x and false toward -x, e.g. with side false, vx =
            // -1.5 gives 1.5 and climbs.
            if (side)
            {
                if (velocityX < speedToSidewalk)
                {
                    return;
                }
            }
            else
            {
                if (-velocityX < speedToSidewalk)
                {
                    return;
                }
            }
            Vector3 pos = transform.parent.position;
            pos.y += climbHeight;
            transform.parent.position = pos;
        }
    }



}
