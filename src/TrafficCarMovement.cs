/*
 * Drives one AI traffic car along z. Each frame Update casts two forward rays through
 * TrafficRaycast. That call may brake, may set forwardForce, and returns a code for what lies
 * ahead; the higher code decides whether a ChangeLane is scheduled. FixedUpdate pushes the car
 * toward the x of currentLane and forward by forwardForce, and it lights the blinkers while the
 * car is well off its lane. ChangeLane checks the target with LaneChangeRaycast, uses
 * canChangeLane as a cooldown, and gets rare extra calls from RandomLaneChange. Lane positions and
 * directions come from the static TrafficSpawner.laneXpos and LevelController fields.
 */
using UnityEngine;

public class TrafficCarMovement : MonoBehaviour
{
    private Rigidbody rb;
    public float forwardForce = 1f;
    private float startForwardForce;
    /// <summary>
    /// True unless the start yaw is exactly 180; it sets the sign of every forward-speed test and
    /// which blinker set matches a world-x side.
    /// </summary>
    public bool direction;

    private Quaternion startRotation;

    /// <summary>
    /// One-based, 1 to 4; FixedUpdate reads TrafficSpawner.laneXpos[currentLane - 1].
    /// </summary>
    public int currentLane;
    private bool canChangeLane = true;
    private bool canRandomLaneChange = true;
    private static float changeLaneCooldown = 10f;
    private static float laneChangeRaycastDistance = 20f;
    private static float laneChangeSpeed = 100f;
    private static float distancing = 15f;
    private static float randomLaneChangeChance = 0.01f;

    private bool changeLaneInvoked;
    /// <summary>
    /// Codes: 0 clear, 1 a traffic car, 2 a crossing, 3 a red light while still rolling forward, 4
    /// an obstacle, 5 the player or a Front trigger. A car ahead passes on its own nonzero code, so
    /// a queue shares the code of its front car.
    /// </summary>
    public int whatInFront;

    [SerializeField]
    private GameObject frontLights;
    [SerializeField]
    private GameObject rearLights;
    [SerializeField]
    private Light[] brakeLights;
    [SerializeField]
    private Light[] rightBlinkers;
    [SerializeField]
    private Light[] leftBlinkers;

    void Start()
    {
        startForwardForce = forwardForce;
        rb = GetComponent<Rigidbody>();
        direction = transform.rotation.eulerAngles.y != 180;
        // A car facing +z deactivates frontLights, and any other deactivates rearLights.
        if (direction)
        {
            frontLights.SetActive(false);
        }
        else
        {
            rearLights.SetActive(false);
        }
        startRotation = transform.rotation;
    }

    void Update()
    {
        // Leaving the height band from -1 to 0.5 destroys the car.
        if (rb.position.y < -1 || rb.position.y > 0.5f)
        {
            Destroy(gameObject);
        }
        Transform ray1 = transform.Find("Raycaster1");
        Transform ray2 = transform.Find("Raycaster2");
        whatInFront = 0;
        // Both rays run, because each call also brakes and sets forwardForce; Max keeps the higher
        // code, e.g. 1 and 4 give 4.
        whatInFront = Mathf.Max(TrafficRaycast(ray1), TrafficRaycast(ray2));

        
            

        // A clear road restores the spawn force and cancels any pending lane change.
        if(whatInFront == 0)
        {
            forwardForce = startForwardForce;
            CancelInvoke("ChangeLane");
            changeLaneInvoked = false;
        }
        else if (whatInFront == 1 || whatInFront == 5)
        {
            Invoke("ChangeLane", Random.Range(2f, 6f));
            changeLaneInvoked = true;
        }
        else if(whatInFront == 4)
        {
            Invoke("ChangeLane", 0.1f);
            changeLaneInvoked = true;
        }

        Vector3 currentRotation = transform.rotation.eulerAngles;
        // Keeps pitch and roll but pulls yaw back to exactly 0 or 180.
        Quaternion targetRotation = Quaternion.Euler(currentRotation.x, (direction ? 0 : 180), currentRotation.z);
        rb.rotation = Quaternion.Lerp(rb.rotation, targetRotation, Time.deltaTime * 10f);

        // Keeps one RandomLaneChange pending at a time; that call re-arms the flag 1 to 2 s later.
        if (canRandomLaneChange)
        {
            canRandomLaneChange = false;
            Invoke("RandomLaneChange", Random.Range(1f, 2f));
        }
    }

    private void OnDisable()
    {
        // Once disabled, for example by TrafficDestroyer on a destroying hit, both blinker sets
        // stay lit, since FixedUpdate no longer runs to turn them off.
        TurnOnBlinkers(true);
        TurnOnBlinkers(false);
    }

    void FixedUpdate()
    {
        Vector3 pos = rb.position;
        float lane = TrafficSpawner.laneXpos[currentLane - 1];
        // Within 0.1 of the lane centre no sideways push is applied; blinkers show only beyond 1
        // unit, so the last stretch of a change runs dark.
        if (pos.x > lane + 0.1f || pos.x < lane - 0.1f)
        {
            if (pos.x < lane - 1)
            {
                // Lower x than the lane means moving toward +x, which is the right side for a +z
                // car and the left side for a -z car, so direction picks the set.
                TurnOnBlinkers(direction);
                TurnOffBlinkers(!direction);
            }
            else if (pos.x > lane + 1)
            {
                TurnOnBlinkers(!direction);
                TurnOffBlinkers(direction);
            }
            else
            {
                TurnOffBlinkers(true);
                TurnOffBlinkers(false);
            }

            Vector3 dir = (new Vector3(lane, pos.y, pos.z) - pos).normalized;
            // The push grows with distance: 0.5 off gives 50, and 1 or more off hits the cap of
            // 100. Times a 0.02 s fixedDeltaTime, 50 is a velocity change of 1 per step.
            float magnitude = Mathf.Clamp(Mathf.Abs((lane - pos.x)) * 100f, 0f, laneChangeSpeed);
            rb.AddForce(dir * magnitude * Time.fixedDeltaTime, ForceMode.VelocityChange);
        }
        else
        {
            TurnOffBlinkers(true);
            TurnOffBlinkers(false);
        }
        rb.rotation = Quaternion.Lerp(rb.rotation, startRotation, Time.deltaTime * 10f);
        // A velocity change every step: forwardForce 1 at 0.02 s adds 10 units/s per step. Zero
        // force stops the push but not the motion, so the braking cases also push backward.
        rb.AddForce(transform.forward * forwardForce * 500 * Time.fixedDeltaTime, ForceMode.VelocityChange);

    }

    /// <summary>
    /// Casts distancing units along forward from rayPosition and reacts by tag to the first
    /// collider hit, returning a whatInFront code. Along the way it may rewrite forwardForce, apply
    /// a braking velocity change and switch the brake lights.
    /// </summary>
    int TrafficRaycast(Transform rayPosition)
    {
        int whatHit = 0;
        bool brake = false;

        RaycastHit hit;
        Vector3 dir = transform.forward;
        // A missing Raycaster child counts as clear and skips the brake-light update.
        if (rayPosition == null)
        {
            return 0;
        }
        if (Physics.Raycast(rayPosition.position, dir, out hit, distancing))
        {
            if (hit.collider.gameObject.CompareTag("Traffic"))
            {
                GameObject otherCar = hit.collider.gameObject;
                if (otherCar != null)
                {
                    Rigidbody otherRb = otherCar.GetComponent<Rigidbody>();
                    if (otherRb != null)
                    {
                        // Brakes only when faster than the car ahead and moving forward, so a
                        // stopped car is not pushed backward.
                        if (Mathf.Abs(rb.velocity.z) > Mathf.Abs(otherRb.velocity.z))
                        {
                            if (direction ? rb.velocity.z > 0 : rb.velocity.z < 0)
                            {

                                rb.AddForce(-transform.forward * 500 * Time.deltaTime, ForceMode.VelocityChange);
                                brake = true;
                            }
                        }
                    }
                    TrafficCarMovement otherTcm = otherCar.GetComponent<TrafficCarMovement>();
                    if (otherTcm != null)
                    {
                        // Takes the leader's force so both push alike.
                        forwardForce = otherTcm.forwardForce;
                        if (otherTcm.whatInFront != 0)
                        {
                            whatHit = otherTcm.whatInFront;
                        }
                        else
                        {
                            whatHit = 1;
                        }
                    }
                    else
                    {
                        whatHit = 1;
                    }
                }
                else
                {
                    whatHit = 1;
                }

                
            }
            else if (hit.collider.gameObject.CompareTag("Crossing"))
            {
                // With startForwardForce 1 this is 0.5, and braking starts above 0.5 * 8 = 4
                // units/s forward.
                forwardForce = startForwardForce * 0.5f;
                if (direction ? rb.velocity.z > forwardForce * 8 : rb.velocity.z < -forwardForce * 8)
                {
                    rb.AddForce(-transform.forward * 200 * Time.deltaTime, ForceMode.VelocityChange);
                    brake = true;
                }
                    whatHit = 2;
                
            }
            else if (hit.collider.gameObject.CompareTag("TrafficLight"))
            {
                TrafficLight light = hit.collider.gameObject.GetComponent<TrafficLight>();
                if (light != null)
                {
                    // forwardForce drops to 0 on red, but code 3 comes back only while the car
                    // still rolls forward; green, or a light without TrafficLight, returns 0.
                    if (light.red)
                    {
                        forwardForce = 0;
                        if (direction ? rb.velocity.z > 0 : rb.velocity.z < 0)
                        {
                            rb.AddForce(-transform.forward * 200 * Time.deltaTime, ForceMode.VelocityChange);
                            brake = true;
                            whatHit = 3;
                        }
                    }
                }
            }
            else if (hit.collider.gameObject.CompareTag("Player"))
            {
                forwardForce = 0;
                Rigidbody otherRb = hit.collider.transform.GetComponent<Rigidbody>();
                if (otherRb != null)
                {
                    if (direction ? rb.velocity.z > otherRb.velocity.z && rb.velocity.z > 0 : rb.velocity.z < otherRb.velocity.z && rb.velocity.z < 0)
                    {
                        rb.AddForce(-transform.forward * 500 * Time.deltaTime, ForceMode.VelocityChange);
                        brake = true;
                    }
                }
                whatHit = 5;
            }
            else if (hit.collider.gameObject.CompareTag("Front"))
            {
                forwardForce = 0;
                // The Front trigger's grandparent holds the Rigidbody.
                Rigidbody otherRb = hit.collider.transform.parent.parent.GetComponent<Rigidbody>();
                if (otherRb != null)
                {
                    // The 0.1 margin stops braking on tiny forward speeds.
                    if (direction ? rb.velocity.z > otherRb.velocity.z && rb.velocity.z > 0.1f : rb.velocity.z < otherRb.velocity.z && rb.velocity.z < -0.1f)
                    {
                        rb.AddForce(-transform.forward * 500 * Time.deltaTime, ForceMode.VelocityChange);
                        brake = true;
                    }
                }
                whatHit = 5;
            }
            else if (hit.collider.gameObject.CompareTag("Obstacle"))
            {
                forwardForce = 0;
                if (direction ? rb.velocity.z > 0 : rb.velocity.z < 0)
                {
                    rb.AddForce(-transform.forward * 200 * Time.deltaTime, ForceMode.VelocityChange);
                    brake = true;
                }
                whatHit = 4;
            }
        }
        // Each braking call keeps the lights on and cancels any pending switch-off; otherwise one
        // TurnOffBrakeLights is queued 1 s out.
        if (brake)
        {
            TurnOnBrakeLights();
            CancelInvoke("TurnOffBrakeLights");
        }
        else if (!IsInvoking("TurnOffBrakeLights"))
        {
            Invoke("TurnOffBrakeLights", 1);
        }

        return whatHit;



    }

    /// <summary>
    /// When both LevelController directions match, the car tries lane + 1 half the time (if below
    /// 4) and otherwise lane - 1 (if above 1). When they differ, it stays within the pairs 1-2 and
    /// 3-4. An attempt blocks further changes for 10 s, anything else for 1 s.
    /// </summary>
    void ChangeLane()
    {
        changeLaneInvoked = false;
        if (!canChangeLane)
        {
            return;
        }
        bool hasTriedLaneChange = false;
        if (LevelController.rightLaneDirection == LevelController.leftLaneDirection)
        {

            if (Random.Range(0, 2) == 0 && currentLane < 4)
            {
                if (LaneChangeRaycast(currentLane + 1))
                {
                    currentLane++;
                }
                // An upward try counts even if the lane was taken, but a downward try counts only
                // on success, so a failed downward try gets the 1 s retry.
                hasTriedLaneChange = true;
            }
            else if (currentLane > 1)
            {
                if (LaneChangeRaycast(currentLane - 1))
                {
                    currentLane--;
                    hasTriedLaneChange = true;
                }
            }
        }
        else
        {
            // E.g. lane 3 moves to 4 and lane 4 moves to 3.
            if (currentLane % 2 == 1)
            {
                if (LaneChangeRaycast(currentLane + 1))
                {
                    currentLane++;
                }
                hasTriedLaneChange = true;
            }
            else
            {
                if (LaneChangeRaycast(currentLane - 1))
                {
                    currentLane--;
                    hasTriedLaneChange = true;
                }
            }

        }
        if (hasTriedLaneChange)
        {
            Debug.Log(gameObject.name + " lanechange " + currentLane);
            canChangeLane = false;
            Invoke("ResetChangeLane", changeLaneCooldown);
        }
        else
        {
            canChangeLane = false;
            Invoke("ResetChangeLane", 1);
        }
    }

    /// <summary>
    /// A lane is free only if rays from its centre, at height 0.3 and this car's z, hit nothing
    /// within 20 units ahead or behind; lanes outside 1 to 4 are refused.
    /// </summary>
    bool LaneChangeRaycast(int lane)
    {
        if (lane < 1 || lane > 4){
            return false;
        }
        float laneX = TrafficSpawner.laneXpos[lane - 1];
        Vector3 startPosition = new Vector3(laneX, 0.3f, transform.position.z);

        bool hitFront = Physics.Raycast(startPosition, transform.forward, laneChangeRaycastDistance);
        bool hitBack = Physics.Raycast(startPosition, -transform.forward, laneChangeRaycastDistance);

        return !(hitFront || hitBack);
    }

    private void ResetChangeLane()
    {
        canChangeLane = true;
    }

    void RandomLaneChange()
    {
        canRandomLaneChange = true;
        // At 0.01 per roll and one roll every 1 to 2 s, a car tries about once every 150 s on
        // average.
        if(Random.Range(0f, 1f) < randomLaneChangeChance)
        {
            ChangeLane();
        }
    }

    void TurnOnBrakeLights()
    {

        foreach (Light light in brakeLights)
        {
            light.enabled = true;
        }
    }

    void TurnOffBrakeLights()
    {
        foreach (Light light in brakeLights)
        {
            light.enabled = false;
        }
    }

    /// <summary>
    /// true selects rightBlinkers; the parameter shadows the direction field.
    /// </summary>
    void TurnOnBlinkers(bool direction)
    {
        if (direction) //right
        {
            foreach(Light light in rightBlinkers)
            {
                light.enabled = true;
            }
        }
        else
        {
            foreach (Light light in leftBlinkers)
            {
                light.enabled = true;
            }
        }
    }

    void TurnOffBlinkers(bool direction)
    {
        if (direction) //right
        {
            foreach (Light light in rightBlinkers)
            {
                light.enabled = false;
            }
        }
        else
        {
            foreach (Light light in leftBlinkers)
            {
                light.enabled = false;
            }
        }
    }
}
