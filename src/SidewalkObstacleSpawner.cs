/*
 * On Start, places a random sidewalk prefab at the right and left points and, with chance
 * levelObstacleChance, a level obstacle in the middle. Each spawned object is listed so OnDestroy
 * removes it along with this spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class SidewalkObstacleSpawner : MonoBehaviour
{
    [SerializeField] Transform posRight;
    [SerializeField] Transform posLeft;
    [SerializeField] Transform posMiddle;

    [SerializeField] GameObject[] SidewalkObstaclePrefabs;
    [SerializeField] GameObject[] LevelObstaclePrefabs;
    [SerializeField] float levelObstacleChance = 0.2f;

    List<GameObject> destroyOnDestroy;
    
    private void Start()
    {
        destroyOnDestroy = new List<GameObject>();
        SpawnObstacle(posRight);
        SpawnObstacle(posLeft);

        // Random.Range with floats returns values from 0 to 1, so 0.2 spawns the middle obstacle
        // about one time in five.
        if(Random.Range(0.0f,1.0f) < levelObstacleChance)
            SpawnLevelObstacle(posMiddle);
    }

    private void SpawnObstacle(Transform spawnPosition)
    {
        // An empty prefab array or a missing point only logs a warning.
        if (SidewalkObstaclePrefabs.Length == 0 || spawnPosition == null)
        {
            Debug.LogWarning("No obstacles");
            return;
        }

        // The integer overload of Random.Range excludes its maximum, so the index stays within the
        // array.
        GameObject obstacle = Instantiate(SidewalkObstaclePrefabs[Random.Range(0,SidewalkObstaclePrefabs.Length)],
        spawnPosition.position, spawnPosition.rotation);
        destroyOnDestroy.Add(obstacle);
    }

    private void SpawnLevelObstacle(Transform spawnPosition)
    {
        if (LevelObstaclePrefabs.Length == 0 || spawnPosition == null)
        {
            Debug.LogWarning("No obstacles");
            return;
        }

        GameObject obstacle = Instantiate(LevelObstaclePrefabs[Random.Range(0,LevelObstaclePrefabs.Length)],
        spawnPosition.position, spawnPosition.rotation);
        destroyOnDestroy.Add(obstacle);
    }

    private void OnDestroy()
    {
        for(int i = 0; i < destroyOnDestroy.Count; i++)
		    Destroy(destroyOnDestroy[i]);
    }
}
