/*
 * Keeps cars flowing on lanes whose LevelController direction flag is true, the complement of
 * TrafficSpawner.OppositePassive. Each player entry toggles a repeating Passive call: the first
 * starts it at once and every 10 seconds, the next cancels it, and so on. Obstruction is checked
 * while markers are gathered, so every SpawnCar call with markers left places a car, and the car
 * count and name numbering share TrafficSpawner's static counter.
 */
using System.Collections.Generic;
using UnityEngine;


public class TrafficSpawnerRP : MonoBehaviour
{
    [SerializeField] GameObject[] carPrefabs;
    [SerializeField] List<SpawnPos> spawnPositionsRight = new List<SpawnPos>();
    [SerializeField] List<SpawnPos> spawnPositionsLeft = new List<SpawnPos>();

    [SerializeField] float spawnDistancing = 20f;
    private bool disableTrigger;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            if(disableTrigger)
            {
                // A second entry stops the refills and rearms the trigger, so a third entry starts
                // them again.
                CancelInvoke("Passive");
                disableTrigger = false;
            }
            else
            {
                disableTrigger = true;
                InvokeRepeating("Passive",0.0f,10.0f);
            }
        }
    }

    void Passive()
    {
        if(LevelController.rightLaneDirection)
        {
            // Cleared each tick so markers come from fresh raycasts, not the last tick's
            // leftovers.
            spawnPositionsRight.Clear();
            Transform laneMarkers = transform.parent.Find("LaneMarkers1");
            GetSpawnPositions(laneMarkers, spawnPositionsRight, 1);
            Transform laneMarkers2 = transform.parent.Find("LaneMarkers2");
            GetSpawnPositions(laneMarkers2, spawnPositionsRight, 2);

            // Half the shared car count per side, rounded down by integer division.
            for (int i = 0; i < TrafficSpawner.numberOfCarsToSpawn/2; i++)
            {
                if(spawnPositionsRight.Count <= 0)
                    break;
                SpawnCar(spawnPositionsRight, LevelController.rightLaneDirection);
            }
        }
        if(LevelController.leftLaneDirection)
        {
            spawnPositionsLeft.Clear();
            Transform laneMarkers3 = transform.parent.Find("LaneMarkers3");
            GetSpawnPositions(laneMarkers3, spawnPositionsLeft, 3);
            Transform laneMarkers4 = transform.parent.Find("LaneMarkers4");
            GetSpawnPositions(laneMarkers4, spawnPositionsLeft, 4);

            for (int i = 0; i < TrafficSpawner.numberOfCarsToSpawn/2; i++)
            {
                if(spawnPositionsLeft.Count <= 0)
                    return;
                SpawnCar(spawnPositionsLeft, LevelController.leftLaneDirection);
            }
        }
    }

    /// <summary>
    /// All markers are tested before any car of the tick is placed, so cars spawned this tick do
    /// not block other markers; only the removal in SpawnCar keeps two cars off one marker.
    /// </summary>
    void GetSpawnPositions(Transform laneMarkers, List<SpawnPos> spawnPositions, int lane)
    {
        for (int i = 0; i < laneMarkers.childCount; i++)
        {
            bool obstructed = false;
            Transform spawnPosition = laneMarkers.GetChild(i);
            RaycastHit hit;
            //Shoot a raycast backwards
            if (Physics.Raycast(spawnPosition.position, (-spawnPosition.forward), out hit, spawnDistancing))
            {
                // Only the nearest hit on each ray counts; another collider in front hides traffic
                // behind it.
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

            // Only clear markers are kept, with their lane number.
            if(!obstructed)
                spawnPositions.Add(new SpawnPos(spawnPosition, lane));
        }
    }

    void SpawnCar(List<SpawnPos> spawnPositions, bool direction)
    {
        if(spawnPositions.Count <= 0)
            return;

        int spawnPosition = Random.Range(0, spawnPositions.Count);
        GameObject traffic_car = Instantiate(carPrefabs[Random.Range(0,carPrefabs.Length)],
        spawnPositions[spawnPosition].transform.position, Quaternion.identity);
        if(!direction)
        {
            // Turned 180 degrees when the lane's flag is false; Passive only calls this when it is
            // true.
            traffic_car.transform.Rotate(0f, 180f, 0f);
        }
        TrafficSpawner.carsSpawned++;
        traffic_car.name += " (" + TrafficSpawner.carsSpawned.ToString() + ")";
        // forwardForce varies by -0.2 to 0.5 per car, both ends inclusive.
        traffic_car.GetComponent<TrafficCarMovement>().forwardForce += Random.Range(-0.2f, 0.5f);
        traffic_car.GetComponent<TrafficCarMovement>().currentLane = spawnPositions[spawnPosition].lane;
        spawnPositions.RemoveAt(spawnPosition);
    }
   
}
