/*
 * A projectile that removes itself after lifetime seconds, or as soon as its trigger meets an
 * object tagged player1 or player2, leaving the optional explosion effect where it was.
 */
using UnityEngine;

public class Fireball : MonoBehaviour
{
    public int damage = 20;
    public float lifetime = 3f;
    public GameObject explosionEffect;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("player1") || collision.CompareTag("player2"))
        {
            if (explosionEffect != null)
            {
                Instantiate(explosionEffect, transform.position, Quaternion.identity);
            }
            Destroy(gameObject);
        }
    }
}
