/*
 * Gives the player the effects chosen by the serialized flags when the player touches this pickup,
 * then plays the player's PickUper sound and destroys the pickup. The flags are independent, so
 * one pickup may repair, raise the multiplier and boost speed at once.
 */
using UnityEngine;

public class OnPickUp : MonoBehaviour
{
    private static Transform player;
    [SerializeField]
    private bool repair;
    [SerializeField]
    private bool multiplier;
    [SerializeField]
    private bool speed;


    void Start()
    {
        // Static, so every pickup shares the first object tagged Player.
        player = GameObject.FindGameObjectsWithTag("Player")[0].transform;

        if (player == null)
        {
            Debug.LogError("Player not found");
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            PickUp();
            collision.gameObject.GetComponent<PickUper>().sound.Play();
            Destroy(gameObject);
        }
    }

    public void PickUp()
    {

        if (repair)
        {
            player.GetComponent<PlayerLife>().CollectibleRepair();
        }
        if (multiplier)
        {
            player.GetComponent<Scorer>().CollectibleIncreaseMultiplier();
        }
        if (speed)
        {
            player.GetComponent<PlayerMovement>().CollectiblePowerBoost();
        }
    }
}
