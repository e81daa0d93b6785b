/*
 * Keeps the veil alive for active_duration seconds. The check runs before each frame's decrement,
 * so it is destroyed the frame after the timer goes negative.
 */
using UnityEngine;

public class Moonveil : MonoBehaviour
{
    //veil active duration
    [SerializeField]
    private float active_duration;
    private void Update()
    {
        if (active_duration < 0)
        {
            Destroy(this.gameObject);
        }
        active_duration -= Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag=="walls")
        {
            
        }
    }
}
