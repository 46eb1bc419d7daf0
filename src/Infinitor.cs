/*
 * The first time the player enters this trigger, it bumps the shared level count and places the
 * next road copy at roadPosition. Every 8th level adds two cars while below 10: starting from 2,
 * levels 8, 16, 24 and 32 give 4, 6, 8 and 10.
 */
using UnityEngine;

public class Infinitor : MonoBehaviour
{
    [SerializeField] Transform roadPosition;
    [SerializeField] GameObject road;
    static int moreTrafficEvery = 8;
    static int maxTraffic = 10;

    bool disableTrigger;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            if(disableTrigger)
                return;
            disableTrigger = true;
            LevelController.level+= 1;
            GameObject new_level = Instantiate(road, roadPosition.position, Quaternion.identity);
            new_level.name = "Level" + LevelController.level.ToString();
            if(LevelController.level % moreTrafficEvery == 0 && TrafficSpawner.numberOfCarsToSpawn < maxTraffic)
                TrafficSpawner.numberOfCarsToSpawn += 2;
            
        }
    }
}
