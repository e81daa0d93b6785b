using System.Collections;
using UnityEngine;

/// <summary>
/// Blows up when its fuse runs out, when an enemy, wizard or bomber touches it, or when Blast is
/// called. It stops, plays the start effect, waits effectDelay, spawns the four effects, then opens
/// blast_radius for 0.1 seconds and destroys itself.
/// </summary>
public class Bomb : MonoBehaviour
{
    //to handle different effects

    public float autotime = 3f; // Time before the bomb self-detonates
    public float effectDelay = 1f; // Delay before effects happen
    public GameObject blast_radius;
    private Rigidbody2D rb; // Reference to the Rigidbody2D component

    //adding multiple particle effects
    public ParticleSystem startEffect;
    public ParticleSystem spawnedstartEffect;
    public ParticleSystem particleEffect1; // First particle effect
    public ParticleSystem particleEffect2; // Second particle effect
    public ParticleSystem particleEffect3;
    public ParticleSystem particleEffect4;

    private bool hasTriggered = false; // Flag to ensure effects happen only once
    private bool hasExploded = false;

    void Awake()
    {
        // Get the Rigidbody2D component when the bomb instantiates
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        // Update the timer for automatic detonation
        if (!hasTriggered)
        {
            // autotime is used up in place, so the inspector value is only the starting fuse. For
            // example, 3 at 60 fps runs out after about 180 frames.
            autotime -= Time.deltaTime;

            if (autotime <= 0f)
            {
                TriggerBomb();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Trigger the bomb when an enemy enters its radius
        if (!hasTriggered)
        {
            if (collision.CompareTag("enemy") || collision.CompareTag("wizard") || collision.CompareTag("bomber"))
            {
                TriggerBomb();
            }
        }
    }

    private void TriggerBomb()
    {
        // This is set first so that Update, OnTriggerEnter2D and Blast can't start a second
        // sequence while the coroutine waits.
        hasTriggered = true;

        // Freeze the Rigidbody2D by setting its velocity to zero
        rb.linearVelocity = Vector2.zero;

        // Spawn the start effect immediately
        if (startEffect != null)
        {
            spawnedstartEffect = Instantiate(startEffect, transform.position, Quaternion.identity);
            spawnedstartEffect.Play();
        }

        // Start the coroutine for the secondary effects
        StartCoroutine(ExplosionSequence());
    }

    private IEnumerator ExplosionSequence()
    {
        // Wait for the delay
        yield return new WaitForSeconds(effectDelay);

        // hasExploded stops the explosion body from running twice.
        if (!hasExploded)
        {
            hasExploded = true;
            // Stop the start effect if it's still playing
            if (startEffect != null)
            {
                // The check is on the prefab. spawnedstartEffect is only assigned in TriggerBomb
                // when startEffect is not null.
                spawnedstartEffect.Stop();
            }
            // Spawn the first particle effect
            SpawnEffect(particleEffect1);

            // Spawn the second particle effect
            SpawnEffect(particleEffect2);
            SpawnEffect(particleEffect3);
            SpawnEffect(particleEffect4);

            // Activate additional logic
            blast_radius.SetActive(true);

            // Wait for a short time, then disable and destroy
            yield return new WaitForSeconds(0.1f);
            // The blast radius is live for only 0.1 seconds, so enemy hits have to register within
            // that window.
            blast_radius.SetActive(false);

            Destroy(this.gameObject);
        }
    }

    private void SpawnEffect(ParticleSystem effectPrefab)
    {
        // Instantiate and play a given particle effect
        if (effectPrefab != null)
        {
            ParticleSystem effectInstance = Instantiate(effectPrefab, transform.position, Quaternion.identity);
            effectInstance.Play();
            // Each effect gets a fixed 2 second lifetime, whatever its own duration is.
            Destroy(effectInstance.gameObject, 2f); // Destroy the effect after its duration (adjust as needed)
        }
        else
        {
            Debug.LogWarning("A particle system is not assigned!");
        }
    }

    // allowing user to detonate the bomb 
    public void Blast()
    {
        if (!hasTriggered)
        {
            TriggerBomb();
        }
    }
}
