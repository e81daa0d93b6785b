using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// the engine stand-in is one per process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the scenes as example/ builds them, frame by frame; each test has its own PlayerPrefs file.
public abstract class GameTest
{
    protected const float Step = 0.02f;
    protected WaveSpawner spawner;

    protected GameTest()
    {
        // A fresh file per test, so names and scores saved by one test never reach another.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Scenes.Start();
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // One frame so the load has run before the test looks for the scene's objects.
        Engine.Frame(Step);
    }

    // the game scene, its wave spawner off unless a test is about the waves
    protected void Game(bool waves = false)
    {
        Load("Game");
        spawner = Find<WaveSpawner>();
        spawner.gameObject.SetActive(waves);
    }

    protected static void Run(float seconds)
    {
        // Rounded, not cut, because seconds / Step in floats can land just under a whole number.
        // For example, 0.06 s gives three frames.
        for (int frames = (int)MathF.Round(seconds / Step); frames > 0; frames--) Engine.Frame(Step);
    }

    protected static T Find<T>() where T : Object => All<T>().FirstOrDefault();
    protected static T[] All<T>() where T : Object => Object.FindObjectsByType<T>(FindObjectsSortMode.None);
    protected static GameObject Player(int index) => GameObject.FindGameObjectWithTag(index == 0 ? "player1" : "player2");
    protected static Movement Mover(int index) => Player(index).GetComponent<Movement>();
    /// <summary>
    /// First throws if no handler has that player index.
    /// </summary>
    protected static inputhandeler Input(int index) => All<inputhandeler>().First(h => h.GetComponent<PlayerInput>().playerIndex == index);
    // the fire button held for three frames: one shot from a fresh start
    protected static void OneShot(Movement elf)
    {
        elf.OnFire(true);
        Run(0.06f);
        elf.OnFire(false);
    }

    protected static InputAction.CallbackContext Press(object value) => new InputAction.CallbackContext(value);
    protected static float Distance(Component a, GameObject b) => Vector2.Distance(a.transform.position, b.transform.position);

    // the sword of this name while it is out
    protected static GameObject Sword(string name) => All<circleSword>().Select(s => s.gameObject).FirstOrDefault(s => s.name == name);

    // an enemy of the spawner's kind (0 walker, 1 wizard, 2 bomber), already inside the walls
    protected EnemyScript Enemy(int kind, float x, float y)
    {
        EnemyScript enemy = Object.Instantiate(spawner.enemyTypes[kind].prefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<EnemyScript>();
        enemy.whileOutsideWalls = false;
        return enemy;
    }
}
