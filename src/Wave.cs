/*
 * Bobs this object up and down around its start position, by ±amplitude on a sine of time.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
    [SerializeField]
    private float amplitude = 0.5f;
    [SerializeField]
    private float speed = 2f;
    private Vector3 initialPosition;

    void Start()
    {
        initialPosition = transform.position;
    }

    void Update()
    {
        // With speed 2 a full cycle takes 2π/2, about 3.14 s.
        float newY = Mathf.Sin(Time.time * speed) * amplitude;
        transform.position = initialPosition + Vector3.up * newY;
    }
}
