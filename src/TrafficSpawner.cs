/*
 * Fills a road piece with traffic once the player first enters its trigger. Markers under the four
 * LaneMarkers children are gathered into SpawnPos entries, lanes 1 and 2 on the right list and 3
 * and 4 on the left, and each spawn removes the marker it used so no marker is used twice. After
 * the first wave, OppositePassive refills lanes whose direction flag is false every 10 seconds
 * until the player is 200 units past, when Update stops it. The static counts are shared by all
 * spawners and reset by LevelController.StaticReset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a marker transform with its lane number, 1 to 4, which SpawnCar hands to the car's
/// movement.
/// </summary>
public class SpawnPos
{
    public Transform transform;
    public int lane;
    public SpawnPos(Transform transform, int lane)
    {
        this.transform = transform;
        this.lane = lane;
    }
}


public class TrafficSpawner : MonoBehaviour
{
    [SerializeField] GameObject[] carPrefabs;
    [SerializeField] GameObject[] obstaclePrefabs;
    [SerializeField] GameObject[] collectiblePrefabs;
    [SerializeField] List<SpawnPos> spawnPositionsRight = new List<SpawnPos>();
    [SerializeField] List<SpawnPos> spawnPositionsLeft = new List<SpawnPos>();

    /// <summary>
    /// Length of each obstruction raycast, in world units, forward and back from a marker.
    /// </summary>
    [SerializeField] float spawnDistancing = 20f;
    public static int numberOfCarsToSpawn = 2;
    public static int numberOfObstaclesToSpawn = 1;

    public static float chanceOfCollectible = 0.4f;

    public static int carsSpawned = 0;
    public static int obstaclesSpawned = 0;
    public static int collectiblesSpawned = 0;
    /// <summary>
    /// X of each LaneMarkers object, index 0 for lane 1; static, so every spawner's Start
    /// overwrites it with its own values.
    /// </summary>
    public static float[] laneXpos;
    bool disableTrigger;
    /// <summary>
    /// Obstacles and collectibles from this spawner; cars are not listed.
    /// </summary>
    List<GameObject> destroyOnDestroy;

    Transform player;
    private void Start()
    {
        laneXpos = new float[4];
        for(int i = 1; i <= 4; i++)
        {
            laneXpos[i-1] = transform.parent.Find("LaneMarkers" + i.ToString()).position.x;
        }
        destroyOnDestroy = new List<GameObject>();
    }


    private void OnTriggerEnter(Collider other)
    {

        if(other.gameObject.CompareTag("Player"))
        {
            if(disableTrigger)
                return;
            disableTrigger = true;
            // Kept so Update can tell when the player has moved far enough past.
            player = other.gameObject.transform;

            Transform laneMarkers = transform.parent.Find("LaneMarkers1");
            // The lists are appended to, not cleared, so anything already in them stays alongside
            // these markers.
            GetSpawnPositions(laneMarkers, spawnPositionsRight, 1);
            Transform laneMarkers2 = transform.parent.Find("LaneMarkers2");
            GetSpawnPositions(laneMarkers2, spawnPositionsRight, 2);
            Transform laneMarkers3 = transform.parent.Find("LaneMarkers3");
            GetSpawnPositions(laneMarkers3, spawnPositionsLeft, 3);
            Transform laneMarkers4 = transform.parent.Find("LaneMarkers4");
            GetSpawnPositions(laneMarkers4, spawnPositionsLeft, 4);

            // one collectible maximum
            if (Random.Range(0.0f, 1.0f) < chanceOfCollectible)
            {
                // randomize right/left
                if(Random.Range(0,2) == 1 && spawnPositionsRight.Count > 0)
                    SpawnCollectible(spawnPositionsRight);
                else 
                {if(spawnPositionsLeft.Count > 0)
                    SpawnCollectible(spawnPositionsLeft);
                else if(spawnPositionsRight.Count > 0)
                    SpawnCollectible(spawnPositionsRight);}
            }

            // Each side pick is a coin flip from Random.Range(0,2), which returns 0 or 1; an empty
            // side falls back to the other, and the loop stops when both are empty. The
            // collectible above uses the same choice.
            for (int i = 0; i < numberOfObstaclesToSpawn; i++)
            {
                // randomize right/left
                if(Random.Range(0,2) == 1 && spawnPositionsRight.Count > 0)
                    SpawnObstacle(spawnPositionsRight, LevelController.rightLaneDirection);
                else 
                {if(spawnPositionsLeft.Count > 0)
                    SpawnObstacle(spawnPositionsLeft, LevelController.leftLaneDirection);
                else if(spawnPositionsRight.Count > 0)
                    SpawnObstacle(spawnPositionsRight, LevelController.rightLaneDirection);
                else
                    break; // no more spawn positions
                }
            }

            // Even iterations try the right side and odd ones the left, so 4 cars go right, left,
            // right, left while both sides have markers. Iterations count attempts: an obstructed
            // marker is dropped without a car.
            for (int i = 0; i < numberOfCarsToSpawn; i++)
            {
                if(i%2 == 0 && spawnPositionsRight.Count > 0)
                    SpawnCar(spawnPositionsRight, LevelController.rightLaneDirection);
                else 
                {if(spawnPositionsLeft.Count > 0)
                    SpawnCar(spawnPositionsLeft, LevelController.leftLaneDirection);
                else if(spawnPositionsRight.Count > 0)
                    SpawnCar(spawnPositionsRight, LevelController.rightLaneDirection);
                else
                    break; // no more spawn positions
                }
            }
            // First refill 10 seconds after this wave, then every 10 seconds.
            InvokeRepeating("OppositePassive", 10.0f, 10.0f);
        }
    }

    private void Update() // technical fix to stop car flooding
    {
        // Clearing player makes this fire only once.
        if(player != null && player.position.z > transform.position.z + 200.0f)
        {
            player = null;
            CancelInvoke("OppositePassive");
        }
    }

    /// <summary>
    /// Adds every direct child of laneMarkers without an obstruction test; SpawnCar and
    /// SpawnObstacle test at spawn time.
    /// </summary>
    void GetSpawnPositions(Transform laneMarkers, List<SpawnPos> spawnPositions, int lane)
    {
        for (int i = 0; i < laneMarkers.childCount; i++)
        {
            Transform spawnPosition = laneMarkers.GetChild(i);
            spawnPositions.Add(new SpawnPos(spawnPosition, lane));
        }
    }

    bool SpawnPositionObstructed(Transform spawnPosition)
    {
        // Only the nearest hit along each ray counts, so any closer collider hides traffic behind
        // it.
        bool obstructed = false;
        RaycastHit hit;
        //Shoot a raycast backwards
        if (Physics.Raycast(spawnPosition.position, (-spawnPosition.forward), out hit, spawnDistancing))
        {
            if(hit.collider.CompareTag("Traffic") || hit.collider.CompareTag("Player"))
            {
                obstructed = true;
            }
        }
        //Shoot a raycast forwards if the game has determined there is not yet an obstruction
        if(!obstructed)
        {
            if (Physics.Raycast(spawnPosition.position, spawnPosition.forward, out hit, spawnDistancing))
            {
                if(hit.collider.CompareTag("Traffic") || hit.collider.CompareTag("Player"))
                {
                    obstructed = true;
                }
            }
        }

        return obstructed;
    }

    void SpawnCar(List<SpawnPos> spawnPositions, bool direction)
    {
        if(spawnPositions.Count <= 0)
            return;

        int spawnPosition = Random.Range(0, spawnPositions.Count);
        // A blocked marker is dropped so later attempts cannot pick it again in this wave.
        if(SpawnPositionObstructed(spawnPositions[spawnPosition].transform))
        {
            /// OPTIMALIZATION
            spawnPositions.RemoveAt(spawnPosition);
            return;
        }
        GameObject traffic_car = Instantiate(carPrefabs[Random.Range(0,carPrefabs.Length)],
        spawnPositions[spawnPosition].transform.position, Quaternion.identity);
        carsSpawned++;
        // The counter goes up before naming, so names carry a run-wide sequence number such as
        // (7).
        traffic_car.name += " (" + carsSpawned.ToString() + ")";
        if(!direction)
        {
            // A false direction turns the car 180 degrees so it faces the opposite way.
            traffic_car.transform.Rotate(0f, 180f, 0f);
        }
        // Float Random.Range includes both ends, so forwardForce shifts by -0.2 to 0.5 per car.
        traffic_car.GetComponent<TrafficCarMovement>().forwardForce += Random.Range(-0.2f, 0.5f);
        traffic_car.GetComponent<TrafficCarMovement>().currentLane = spawnPositions[spawnPosition].lane;
        spawnPositions.RemoveAt(spawnPosition);
    }

    void SpawnObstacle(List<SpawnPos> spawnPositions, bool direction)
    {
        if(spawnPositions.Count <= 0)
            return;

        int spawnPosition = Random.Range(0, spawnPositions.Count);
        if(SpawnPositionObstructed(spawnPositions[spawnPosition].transform))
        {
            /// OPTIMALIZATION
            spawnPositions.RemoveAt(spawnPosition);
            return;
        }
        GameObject obstacle = Instantiate(obstaclePrefabs[Random.Range(0,obstaclePrefabs.Length)],
        spawnPositions[spawnPosition].transform.position, Quaternion.identity);
        destroyOnDestroy.Add(obstacle);
        obstaclesSpawned++;
        obstacle.name += " (" + obstaclesSpawned.ToString() + ")";
        if(!direction)
        {
            obstacle.transform.Rotate(0f, 180f, 0f);
        }
        spawnPositions.RemoveAt(spawnPosition);
    }

    void SpawnCollectible(List<SpawnPos> spawnPositions)
    {
        if(spawnPositions.Count <= 0)
            return;

        // Unlike cars and obstacles, collectibles skip the obstruction check.
        int spawnPosition = Random.Range(0, spawnPositions.Count);
        GameObject collectible = Instantiate(collectiblePrefabs[Random.Range(0,collectiblePrefabs.Length)],
        spawnPositions[spawnPosition].transform.position, Quaternion.identity);
        destroyOnDestroy.Add(collectible);
        collectiblesSpawned++;
        collectible.name += " (" + collectiblesSpawned.ToString() + ")";
        spawnPositions.RemoveAt(spawnPosition);
    }

    void OppositePassive()
    {
        // Only lanes whose flag is false are refilled here; TrafficSpawnerRP handles lanes whose
        // flag is true.
        if(!LevelController.rightLaneDirection)
        {
            // Markers used by earlier spawns are restored from the lane objects before each
            // refill.
            spawnPositionsRight.Clear();
            Transform laneMarkers = transform.parent.Find("LaneMarkers1");
            GetSpawnPositions(laneMarkers, spawnPositionsRight, 1);
            Transform laneMarkers2 = transform.parent.Find("LaneMarkers2");
            GetSpawnPositions(laneMarkers2, spawnPositionsRight, 2);

            // Integer division: 5 cars to spawn gives 2 attempts per side, and 1 gives none.
            for (int i = 0; i < numberOfCarsToSpawn/2; i++)
            {
                if(spawnPositionsRight.Count <= 0)
                    break;
                SpawnCar(spawnPositionsRight, LevelController.rightLaneDirection);
            }
        }
        if(!LevelController.leftLaneDirection)
        {
            spawnPositionsLeft.Clear();
            Transform laneMarkers3 = transform.parent.Find("LaneMarkers3");
            GetSpawnPositions(laneMarkers3, spawnPositionsLeft, 3);
            Transform laneMarkers4 = transform.parent.Find("LaneMarkers4");
            GetSpawnPositions(laneMarkers4, spawnPositionsLeft, 4);

            for (int i = 0; i < numberOfCarsToSpawn/2; i++)
            {
                // return here acts as break, since this is the last block.
                if(spawnPositionsLeft.Count <= 0)
                    return;
                SpawnCar(spawnPositionsLeft, LevelController.leftLaneDirection);
            }
        }
    }

    private void OnDestroy()
    {
        // Cars are not in the list, so they remain after this spawner is destroyed.
        for(int i = 0; i < destroyOnDestroy.Count; i++)
		    Destroy(destroyOnDestroy[i]);
    }
   
}
