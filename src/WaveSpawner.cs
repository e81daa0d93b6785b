/*
 * Runs endless enemy waves. GenerateWave spends each wave's cost budget on random enemy prefabs,
 * and Update spawns them one per interval around the spawner and prunes the destroyed ones. Once
 * nothing is queued or alive, WaveTransition waits, bumps currentWave, plays the wave banner and
 * builds the next wave. The waveEnded and isTransitioning flags keep Update idle during the delay
 * and the banner.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using System.Collections;

public class WaveSpawner : MonoBehaviour
{
    [System.Serializable]
    public class Enemy
    {
        public GameObject prefab;
        public string tag;
        public int cost;
    }

    public List<Enemy> enemyTypes = new List<Enemy>();
    public float spawnInterval = 0.5f;
    public float waveChangeDelay = 5f;
    public int waveBudgetMultiplier = 10;
    public Transform[] spawnPoints;

    private List<GameObject> enemiesToSpawn = new List<GameObject>();
    private List<GameObject> spawnedEnemies = new List<GameObject>();
    private float spawnTimer;
    private bool waveEnded;
    private bool isTransitioning;
    private int spawnPointIndex;

    [Header("UI Elements")]
    [SerializeField] private GameObject paneldimgameobeject;
    [SerializeField] private GameObject text;
    public float waveTextDisplayTime = 2f;

    private CanvasGroup dimPanel;
    private TMP_Text waveText;
    public int currentWave = 0;

    void Start()
    {
        waveText = text.GetComponent<TMP_Text>();
        dimPanel = paneldimgameobeject.GetComponent<CanvasGroup>();
    
        // Start the game with the first wave
        StartCoroutine(StartFirstWave());
    }

    void Update()
    {
        // Either flag blocks spawning and the end check. waveEnded stays true from the end of one
        // wave until the next is generated, so only one transition coroutine is started per wave.
        if (waveEnded || isTransitioning) return;

        spawnTimer += Time.deltaTime;

        if (spawnTimer >= spawnInterval && enemiesToSpawn.Count > 0)
        {
            SpawnEnemy();
            spawnTimer = 0f;
        }

        // Destroyed enemies compare equal to null in Unity, so pruning them here is what lets
        // spawnedEnemies reach zero and end the wave.
        CleanupDeadEnemies();

        if (enemiesToSpawn.Count == 0 && spawnedEnemies.Count == 0 && !waveEnded)
        {
            waveEnded = true;
            StartCoroutine(WaveTransition());
        }
    }

    /// <summary>
    /// The banner shows currentWave + 1, so wave index 0 is announced as Wave 1, and the first wave
    /// is generated only after the banner finishes.
    /// </summary>
    private IEnumerator StartFirstWave()
    {
        // Show wave text but don't start spawning
        yield return ShowWaveText(currentWave + 1);
    
        // Generate wave
        GenerateWave();
    }

    private IEnumerator WaveTransition()
    {
        // This pause runs while waveEnded is still true, so Update stays idle for the whole delay.
        yield return new WaitForSeconds(waveChangeDelay);

        currentWave++;
        yield return ShowWaveText(currentWave + 1);
        GenerateWave();
    
        waveEnded = false; // Only reset waveEnded after everything
    }

    private IEnumerator ShowWaveText(int waveNumber)
    {
        // isTransitioning halts Update for the whole banner, which lasts waveTextDisplayTime plus
        // 0.5 s, e.g. 2.5 s with the default of 2.
        isTransitioning = true;

        // Show panel and text
        dimPanel.gameObject.SetActive(true);
        waveText.gameObject.SetActive(true);
        waveText.text = $"Wave {waveNumber}";

        // Reset values
        dimPanel.alpha = 0f;
        // Resetting alpha and scale first makes each banner start hidden and tiny, whatever state
        // the previous one left behind.
        waveText.alpha = 0f;
        waveText.transform.localScale = Vector3.zero;

        // Dim panel fade in
        LeanTween.alphaCanvas(dimPanel, 1f, 0.5f);

        // Scale up with bounce
        LeanTween.scale(waveText.rectTransform, Vector3.one, 0.5f).setEaseOutBack();

        // Fade in text alpha
        LeanTween.value(waveText.gameObject, 0f, 1f, 0.5f).setOnUpdate((float val) =>
        {
            waveText.alpha = val;
        });

        // Show text for a bit
        yield return new WaitForSeconds(waveTextDisplayTime);

        // Dim panel fade out
        LeanTween.alphaCanvas(dimPanel, 0f, 0.5f);

        // Shrink text
        LeanTween.scale(waveText.rectTransform, Vector3.zero, 0.5f).setEaseInBack();

        // Fade out text alpha
        LeanTween.value(waveText.gameObject, 1f, 0f, 0.5f).setOnUpdate((float val) =>
        {
            waveText.alpha = val;
        });

        // Wait for fades
        yield return new WaitForSeconds(0.5f);

        // Hide again
        dimPanel.gameObject.SetActive(false);
        waveText.gameObject.SetActive(false);

        isTransitioning = false;
    }

    void GenerateWave()
    {
        enemiesToSpawn.Clear();
        // The budget grows linearly: with a multiplier of 10, wave index 0 gets 10 and index 1
        // gets 20.
        int remainingBudget = (currentWave + 1) * waveBudgetMultiplier;
        List<Enemy> availableEnemies = new List<Enemy>(enemyTypes);

        // A type that no longer fits is dropped from the candidates, so the loop ends when the
        // budget hits 0 or nothing fits. Example with costs 3 and 5 and a budget of 10: picking 5
        // leaves 5, picking 3 leaves 2, then each type is dropped when picked.
        while (remainingBudget > 0 && availableEnemies.Count > 0)
        {
            Enemy chosenEnemy = availableEnemies[Random.Range(0, availableEnemies.Count)];
            if (remainingBudget >= chosenEnemy.cost)
            {
                enemiesToSpawn.Add(chosenEnemy.prefab);
                remainingBudget -= chosenEnemy.cost;
            }
            else
            {
                availableEnemies.Remove(chosenEnemy);
            }
        }
    }

    void SpawnEnemy()
    {
        if (enemiesToSpawn.Count == 0) return;

        GameObject enemyPrefab = enemiesToSpawn[0];
        enemiesToSpawn.RemoveAt(0);

        Vector3 spawnPosition = GetRandomSpawnPosition();
        GameObject spawnedEnemy = Instantiate(enemyPrefab, spawnPosition, Quaternion.identity);
        spawnedEnemies.Add(spawnedEnemy);

        EnemyScript enemyScript;
        // From currentWave 2 on, shown as Wave 3, each spawned enemy with an EnemyScript has a 10%
        // chance to drop an ability.
        if (currentWave > 1 && spawnedEnemy.TryGetComponent(out enemyScript))
        {
            enemyScript.willDropAbility = Random.value < 0.1f;
        }

        spawnPointIndex = (spawnPointIndex + 1) % spawnPoints.Length;
    }

    Vector3 GetRandomSpawnPosition()
    {
        // Minimum and maximum spawn distance from the spawner
        float minRadius = 10f;
        // Enemies appear on a ring 10 to 15 units from the spawner in the XY plane, with a z
        // offset of 0.
        float maxRadius = 15f;

        // Random angle around the circle
        float randomAngle = Random.Range(0f, 360f);
    
        // Random distance within the spawn radius
        float randomDistance = Random.Range(minRadius, maxRadius);

        // Calculate spawn position using trigonometry
        Vector3 spawnPosition = transform.position + new Vector3(
            Mathf.Cos(randomAngle) * randomDistance,
            Mathf.Sin(randomAngle) * randomDistance,
            0
        );

        return spawnPosition;
    }


    void CleanupDeadEnemies()
    {
        spawnedEnemies.RemoveAll(enemy => enemy == null);
    }
}
