/*
 * Applies the saved upgrade levels in GameDataSaver.gameData to the player's movement and life
 * components at start.
 */
using UnityEngine;

public class Upgrader : MonoBehaviour
{
    PlayerMovement pm;
    PlayerLife pl;

    [SerializeField]
    private float basePower = 100;
    [SerializeField]
    private float incrementPower = 10;
    [SerializeField]
    private float baseHandling = 10;
    [SerializeField]
    private float incrementHandling = 1;
    [SerializeField]
    private float baseBraking = 10;
    [SerializeField]
    private float incrementBraking = 1;
    [SerializeField]
    private int baseDurability = 100;
    [SerializeField]
    private int incrementDurability = 20;

    void Start()
    {
        pm = GetComponent<PlayerMovement>();
        // Each stat is base + increment * level, e.g. power level 3 gives 100 + 10 * 3 = 130.
        pm.SetPower(basePower + incrementPower * GameDataSaver.gameData.power);
        pm.handling = baseHandling + incrementHandling * GameDataSaver.gameData.handling;
        pm.brakingPower = baseBraking + incrementBraking * GameDataSaver.gameData.braking;
        pl = GetComponent<PlayerLife>();
        // Durability level 2 gives 100 + 20 * 2 = 140.
        pl.SetDurability(baseDurability + incrementDurability * GameDataSaver.gameData.durability);
    }
}
