/*
 * A chasing enemy that walks toward the nearer of two tagged players and blows up once one of them
 * touches its trigger. The touch starts two timed paths side by side: Update stops chasing and
 * counts explosionTimer toward Explode, while TriggerBomb shows a start effect and runs
 * ExplosionSequence, which after effectDelay spawns four particle prefabs, flashes blast_radius
 * and removes the enemy. A positive stunCooldown overrides both chasing and the countdown, pulling
 * the enemy toward reflexVector instead. destroy() clears and removes the particle instances it
 * still holds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class ExplodingEnemy : MonoBehaviour
{
    // Bomb 
    public GameObject blast_radius;
    [Header("Movement Settings")]
    public float speed = 3f;
    [Header("Explosion Settings")]
    public float explosionDelay = 1f; // 1 second before exploding
    public GameObject explosionEffect;
    [Header("Combat")]
    public int health = 100;
    [SerializeField]
    private float stunDuration = 0.2f;
    /// <summary>
    /// Treated as a world position: DamageReflex passes it to MoveTowards as the target point, not
    /// as a direction.
    /// </summary>
    private Vector2 reflexVector = Vector2.zero;

    // Player Tracking
    [Header("Player Tracking")]
    public GameObject player1;
    public GameObject player2;
    private GameObject currentPlayer;
    private float distance1;
    private float distance2;
    /// <summary>
    /// Seconds of stun left; Update lowers it every frame, so it goes negative when idle, and any
    /// value at or below zero means not stunned.
    /// </summary>
    private float stunCooldown = 0;
    /// <summary>
    /// Set by a player touch and not cleared here; once true, Update stops chasing and only
    /// advances explosionTimer.
    /// </summary>
    private bool hasCollided = false;

    private float explosionTimer = 0f;
    [Header("bomb")]
    public float autotime = 3f;
    public ParticleSystem startEffect;
    public ParticleSystem spawnedstartEffect;
    public ParticleSystem particleEffect1;
    public ParticleSystem particleEffect2;
    public ParticleSystem particleEffect3;
    public ParticleSystem particleEffect4;
    public float effectDelay = 1f; // Wait 1 sec before appearing
    private bool hasTriggered = false;
    /// <summary>
    /// Guards ExplosionSequence so only the first of several overlapping runs spawns effects, since
    /// every player touch starts a new run.
    /// </summary>
    private bool hasExploded = false;
    private ParticleSystem spawnedEffect1;
    private ParticleSystem spawnedEffect2;
    private ParticleSystem spawnedEffect3;
    private ParticleSystem spawnedEffect4;
    private void Start()
    {
        // Both players are looked up once; Update reads both of their positions every frame, so
        // both tagged objects must exist when the enemy starts.
        player1 = GameObject.FindGameObjectWithTag("player1");
        player2 = GameObject.FindGameObjectWithTag("player2");
        if (blast_radius != null)
        {
            blast_radius.SetActive(false);
        }
    }
    private void Update()
    {
        if (health <= 0)
        {
            Destroy(gameObject);
            return;
        }
        stunCooldown -= Time.deltaTime;

        // While stunned the enemy drifts toward reflexVector and skips both chasing and the
        // explosion countdown, so a stun also delays the blast.
        if (stunCooldown > 0)
        {
            DamageReflex(reflexVector);
            return;
        }
        // Calculate distance to both players
        distance1 = Vector2.Distance(transform.position, player1.transform.position);
        distance2 = Vector2.Distance(transform.position, player2.transform.position);

        // Choose the nearest player to track
        currentPlayer = (distance1 < distance2) ? player1 : player2;

        // The target above is chosen with strict less-than, so equal distances pick player2; with
        // distances 2 and 2 the enemy goes for player2.
        if (!hasCollided)
        {
            // Move towards the closest player
            Vector2 direction = (currentPlayer.transform.position - transform.position).normalized;
            // MoveTowards caps each step at speed times frame time and never overshoots; at speed
            // 3 and 60 frames per second that is 0.05 units per frame.
            transform.position = Vector2.MoveTowards(transform.position, currentPlayer.transform.position, speed * Time.deltaTime);
        }
        else
        {
            // Count down until explosion
            explosionTimer += Time.deltaTime;
            // explosionTimer keeps growing past the threshold, so Explode runs again on every
            // later frame until the enemy is gone.
            if (explosionTimer >= explosionDelay)
            {
                Explode();
            }
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("player1") || collision.CompareTag("player2"))
        {
            hasCollided = true;
            TriggerBomb();
        }
    }

    private void DamageReflex(Vector2 direction )
    {
        transform.position = Vector2.MoveTowards(transform.position, direction, speed * Time.deltaTime);
    }

    private void Explode()
    {
        blast_radius.SetActive(true);
        // Trigger explosion effect
        if (explosionEffect != null)
        {
            Instantiate(explosionEffect, transform.position, Quaternion.identity);
        }
        Destroy(gameObject, 0.5f);
    }

    private void TriggerBomb()
    {
        hasTriggered = true;

        // Spawn the instant bright effect
        if (startEffect != null)
        {
            spawnedstartEffect = Instantiate(startEffect, transform.position, Quaternion.identity);
            spawnedstartEffect.Play(); // Start the starter effect
        }

        // Start delay before second effect appears
        StartCoroutine(ExplosionSequence());
    }

    /// <summary>
    /// Waits effectDelay seconds, then performs the full blast once. With the defaults effectDelay
    /// and explosionDelay are both 1 second, so this runs at about the same time as Explode from
    /// Update.
    /// </summary>
    private IEnumerator ExplosionSequence()
    {
        // Wait for effectDelay

        yield return new WaitForSeconds(effectDelay);

        // Spawn second effect only once

        if (!hasExploded)
        {
            hasExploded = true;

            // Stop the bright first effect
            if (startEffect != null)
            {
                spawnedstartEffect.Stop();
            }

            // Spawn second effect
            SpawnEffect1(particleEffect1);
            SpawnEffect2(particleEffect2);
            SpawnEffect3(particleEffect3);
            SpawnEffect4(particleEffect4);
            // blast_radius is shown for 0.1 seconds and hidden again just before the enemy removes
            // itself.
            blast_radius.SetActive(true);
            yield return new WaitForSeconds(0.1f);
            blast_radius.SetActive(false);
            // Spawned effects are separate objects, so they keep playing after this until their
            // own two-second timers remove them.
            Destroy(this.gameObject);

        }
    }

    /// <summary>
    /// The four SpawnEffect methods differ only in which field keeps the instance; each plays its
    /// prefab at the enemy's position and removes it after 2 seconds, or logs a warning when the
    /// prefab is unassigned.
    /// </summary>
    private void SpawnEffect1(ParticleSystem effectPrefab)
    {
        if (effectPrefab != null)
        {
            spawnedEffect1 = Instantiate(effectPrefab, transform.position, Quaternion.identity);
            spawnedEffect1.Play();
            Destroy(spawnedEffect1.gameObject, 2f);
        }
        else
        {
            Debug.LogWarning("A particle system is not assigned!");
        }
    }
    private void SpawnEffect2(ParticleSystem effectPrefab)
    {
        if (effectPrefab != null)
        {
            spawnedEffect2 = Instantiate(effectPrefab, transform.position, Quaternion.identity);
            spawnedEffect2.Play();
            Destroy(spawnedEffect2.gameObject, 2f);
        }
        else
        {
            Debug.LogWarning("A particle system is not assigned!");
        }
    }
    private void SpawnEffect3(ParticleSystem effectPrefab)
    {
        if (effectPrefab != null)
        {
            spawnedEffect3 = Instantiate(effectPrefab, transform.position, Quaternion.identity);
            spawnedEffect3.Play();
            Destroy(spawnedEffect3.gameObject, 2f);
        }
        else
        {
            Debug.LogWarning("A particle system is not assigned!");
        }
    }
    private void SpawnEffect4(ParticleSystem effectPrefab)
    {
        if (effectPrefab != null)
        {
            spawnedEffect4 = Instantiate(effectPrefab, transform.position, Quaternion.identity);
            spawnedEffect4.Play();
            Destroy(spawnedEffect4.gameObject, 2f);
        }
        else
        {
            Debug.LogWarning("A particle system is not assigned!");
        }
    }

    /// <summary>
    /// Stops and removes every particle instance still referenced. Destroyed Unity objects compare
    /// equal to null, so instances never spawned or already removed by their two-second timers are
    /// skipped.
    /// </summary>
    public void destroy()
    {
        // Stop particle systems first
        if (spawnedstartEffect != null)
        {
            // Passing true also stops child systems, and StopEmittingAndClear removes live
            // particles at once; every system is stopped before any object is destroyed.
            spawnedstartEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        if (spawnedEffect1 != null)
        {
            spawnedEffect1.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        if (spawnedEffect2 != null)
        {
            spawnedEffect2.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        if (spawnedEffect3 != null)
        {
            spawnedEffect3.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        if (spawnedEffect4 != null)
        {
            spawnedEffect4.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
        // Then destroy the objects
        if (spawnedstartEffect != null)
        {
            Destroy(spawnedstartEffect.gameObject);
        }

        if (spawnedEffect1 != null)
        {
            Destroy(spawnedEffect1.gameObject);
        }
        if (spawnedEffect2 != null)
        {
            Destroy(spawnedEffect2.gameObject);
        }

        if (spawnedEffect3 != null)
        {
            Destroy(spawnedEffect3.gameObject);
        }

        if (spawnedEffect4 != null)
        {
            Destroy(spawnedEffect4.gameObject);
        }
    }
}
