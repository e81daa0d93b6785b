/*
 * Runs enemy waves. Each frame it reads the current wave's quotas of regular, wizard and bomber
 * enemies, and it spawns one enemy every spawnInterval seconds on a ring around this object until
 * all quotas are met. Once everything has spawned and no tagged enemy is left, it moves to the
 * next wave. wave_change resets the spawn counters and starts a pause of wave_change_time seconds
 * in which nothing spawns. The quotas come from the arrays set in Awake, which replace any
 * inspector values.
 */
using UnityEngine;
using System.Linq;

public class Spawnnemy : MonoBehaviour
{
    [SerializeField]
    public float spawnnerRadius=5.00f; //kinda useless, overriden by minDistance
    [SerializeField]
    public float minDistance = 10.0f;
    [SerializeField]
    public float maxDistance = 15.0f;

    //clones storing the right player's transform
    public GameObject player1;
    public GameObject player2;
    public GameObject cur_player;

    //for each enemy use to get the distance from the player
    public GameObject enemy;
    public GameObject wizard_enemy;
    public GameObject bomber_enemy;

    public float distance1;
    public float distance2;

    //for spawning the enemies
    [SerializeField]
    public float spawnInterval = 0.5f;
    private float spawnTimer;
    private int enemiesToSpawn;
    private int wizard_enemiesToSpawn;
    private int bomber_enemiesToSpawn;
    private int enemiesSpawned;
    public bool cur_level_passed;

    //for changing waves, which determines the spawning rate and enemies spawned in the world at any time
    public int wave = 0;
    [SerializeField]
    public int[] wave_enemies = new int[10];
    [SerializeField]
    public int[] wave_wizard_enemies = new int[10];
    [SerializeField]
    public int[] wave_bomber_enemies = new int[10];
    public bool is_wave_over=false;

    // for waiting when more current enemies are over 
    public float wave_change_time = 4;
    private float wave_change_timer = 0;
    [SerializeField]
    public int enemyCount;
    int regularSpawned = 0;
    int wizardSpawned = 0;
    int bomberSpawned = 0;
    public bool allSpawned = false;

    private void Awake()
    {
        // There are ten entries per array, indexed by wave 0 to 9. For example, wave 4 asks for 0
        // regular enemies, 30 wizards and 0 bombers.
        wave_enemies = new int[] { 10, 15, 20, 25, 0, 0, 40, 0, 50, 55 };
        wave_wizard_enemies = new int[] { 0, 2 , 5, 10, 30, 0, 20, 45, 50, 55 };
        wave_bomber_enemies = new int[] { 0, 2 , 5, 10, 0, 35, 25, 40, 50, 55 };
    }

    void Update()
    {
        if (is_wave_over)
        {
            wave_change_timer += Time.deltaTime;
            if (wave_change_timer >= wave_change_time)
            {
                wave_change_timer = 0;
                is_wave_over = false;
            }
        }
        int req_enemies = wave_enemies[wave];
        int req_wizard_enemies = wave_wizard_enemies[wave];
        int req_bomber_enemies = wave_bomber_enemies[wave];
        // This is true only when all three counters have reached their quota; a quota of 0 counts
        // as met at once.
        allSpawned = (regularSpawned >= req_enemies && wizardSpawned >= req_wizard_enemies && bomberSpawned >= req_bomber_enemies);
        // enemyCount still holds the previous frame's tag count, refreshed at the end of Update.
        // On the first frame it is 0, but wave 0 needs 10 regular enemies, so allSpawned is false
        // and the wave holds.
        if (wave < 9 && allSpawned && enemyCount == 0)
        {
            wave_change();
        }
        // Regular enemy spawning logic
        spawnTimer += Time.deltaTime;
        // spawnTimer keeps growing during the wave pause, so the first enemy after the pause
        // spawns immediately.
        if ((!allSpawned) && (!is_wave_over))
        {
            if (spawnTimer >= spawnInterval)
            {
                spawnEnemy();
                spawnTimer = 0f;
            }
        }
        enemyCount = GameObject.FindGameObjectsWithTag("enemy").Count() + GameObject.FindGameObjectsWithTag("wizard").Count() + GameObject.FindGameObjectsWithTag("bomber").Count();
    }

    void spawnEnemy()
    {
        Vector2 spawnPosition = CalculateSpawnPosition();

        // Randomized enemy type selection based on proportions
        GameObject selectedEnemy = SelectEnemyType();

        if (selectedEnemy != null)
        {
            Instantiate(selectedEnemy, spawnPosition, Quaternion.identity);
            UpdateSpawnCounters(selectedEnemy);
        }
    }

    /// <summary>
    /// Whatever the angle, the point lies randomRadius from this object, between minDistance and
    /// maxDistance.
    /// </summary>
    Vector2 CalculateSpawnPosition()
    {
        // Calculate position within spawn radius
        float randomRadius = Random.Range(minDistance, maxDistance);
        float randomAngle = Random.Range(0f, 360f);
        Vector3 randomPoint = transform.position + new Vector3(Mathf.Cos(randomAngle) * randomRadius, Mathf.Sin(randomAngle) * randomRadius, 0);

        return randomPoint;
    }

    /// <summary>
    /// Each type with quota left gets a chance roll, in order, with a fresh Random.value each time:
    /// 0.6, then 0.3, then 0.1. If every roll fails, the first type with quota left wins in the
    /// same order. It returns null only when all quotas are filled.
    /// </summary>
    GameObject SelectEnemyType()
    {
        // Weighted selection logic
        if (regularSpawned < wave_enemies[wave] && Random.value < 0.6)
        {
            return enemy;
        }
        else if (wizardSpawned < wave_wizard_enemies[wave] && Random.value < 0.3)
        {
            return wizard_enemy;
        }
        else if (bomberSpawned < wave_bomber_enemies[wave] && Random.value < 0.1)
        {
            return bomber_enemy;
        }

        // Fallback logic if no enemies were selected
        if (regularSpawned < wave_enemies[wave])
        {
            return enemy;
        }
        if (wizardSpawned < wave_wizard_enemies[wave])
        {
            return wizard_enemy;
        }
        if (bomberSpawned < wave_bomber_enemies[wave])
        {
            return bomber_enemy;
        }

        return null;
    }

    /// <summary>
    /// Counts by the prefab's tag, which must be enemy, wizard or bomber for the quota check in
    /// Update to see the spawn.
    /// </summary>
    void UpdateSpawnCounters(GameObject spawnedEnemy)
    {
        if (spawnedEnemy.tag == "enemy")
        {
            regularSpawned++;
        }
        else if (spawnedEnemy.tag == "wizard")
        {
            wizardSpawned++;
        }
        else if (spawnedEnemy.tag == "bomber")
        {
            bomberSpawned++;
        } 
    }


    /// <summary>
    /// This is only reached while wave is below 9, so wave tops out at 9 and stays inside the
    /// ten-entry arrays.
    /// </summary>
    private void wave_change()
    {
        wave++;
        regularSpawned = 0;
        wizardSpawned = 0;
        bomberSpawned = 0;
        is_wave_over = true;
    }
}
