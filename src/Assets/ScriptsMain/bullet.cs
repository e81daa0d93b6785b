using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain bullets die on walls or enemies. Blasting ones stop on an enemy and open blast_radius for
/// 0.1 seconds. Bouncy ones use physics collisions and survive bounc wall hits.
/// </summary>
public class bullet : MonoBehaviour
{
    //for handling the different behaviours of elf's bullets
    [SerializeField]
    private bool isbouncy;
    [SerializeField]
    private bool isblasting;
    [SerializeField]
    private GameObject blast_radius;

    [SerializeField]
    private int bounc;

    private Rigidbody2D rb;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // for the blasting bullets
        if (isblasting) 
        {
            if (collision.tag == "walls")
            {
                // A blasting bullet that hits a wall is destroyed without exploding.
                Destroy(gameObject);
            }
            else if (collision.tag == "enemy")
            {
                // Stopped so the blast opens where the enemy was hit.
                rb.linearVelocity = new Vector2(0,0);
                StartCoroutine(Explode());
            }
        }
        // because the bouncing bullets do not get destroyed on colliding with enemies instead do damage twice
        else if (collision.tag== "walls" ||collision.tag=="enemy" )
        {
            Destroy(gameObject);
        }
        
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // for the bouncing bullets using rigidbody physics collision
        if (isbouncy)
        {
            if(collision.gameObject.tag == "enemy")
            {
                // just destroys the bullets not the enemy, enemy is dealth with in its onTriggerEnter2D
                Destroy(gameObject);
            }
            else if (collision.gameObject.tag == "walls")
            {
                // bounc is the bounces left. With 2, the bullet bounces off two walls and is
                // destroyed on the third.
                if (bounc > 0)
                {
                    bounc--;
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    private IEnumerator Explode()
    {
        blast_radius.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        blast_radius.SetActive(false);
        // Deactivated first so it vanishes and stops triggering before Destroy takes effect at the
        // end of the frame.
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }
}
