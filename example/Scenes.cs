// The build's three scenes, made in code from the real scripts, with their fields set as the Unity
// scenes and prefabs would hold them. Particle systems and sounds are blank placeholders.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Builds each of the three scenes from plain GameObjects. Every builder sets loaded, which the
/// driving loop compares with the scene it last printed to notice a change. Serialized fields,
/// private ones included, are filled through Set, and prefabs are kept out of the scene with
/// Engine.Prefab.
/// </summary>
public static class Scenes
{
    // layers of the project's collision matrix: the elf's bullets go through the players
    const int PlayerLayer = 8, BulletLayer = 9;

    // the scene last built, and the wave text of the game scene
    public static string loaded;
    /// <summary>
    /// Replaced on each build of the game scene. It is read only while that scene is shown.
    /// </summary>
    public static TMP_Text waveText;

    /// <summary>
    /// The ignored layer pair is kept across scene loads, since loading a scene does not clear it.
    /// Engine.Start then builds scene 0 at once.
    /// </summary>
    public static void Start()
    {
        Engine.IgnoreLayerCollision(PlayerLayer, BulletLayer);
        // The order gives the build indices: MainMenu 0, Game 1, GameOver 2. A scene loaded by
        // name must match one of these strings.
        Engine.Start(("MainMenu", MainMenu), ("Game", Game), ("GameOver", GameOver));
    }

    public static void MainMenu()
    {
        // Set before anything else, so a scene is reported as soon as its build runs.
        loaded = "MainMenu";
        GameObject mainmenu = new GameObject("main menu panel");
        GameObject nameinput = new GameObject("name panel");
        // While the panel is inactive, its two name texts are inactive in the hierarchy too, so
        // FindObjectsByType leaves them out until something shows the panel.
        nameinput.SetActive(false);
        TMP_Text player1 = Text("player 1 name", "", nameinput.transform);
        TMP_Text player2 = Text("player 2 name", "", nameinput.transform);
        Set(new GameObject("menu").AddComponent<mainmenuscript>(),
            ("mainmenu", mainmenu), ("Nameinput", nameinput), ("player1", player1.gameObject), ("player2", player2.gameObject));
    }

    public static void Game()
    {
        loaded = "Game";
        // One shared particle prefab backs every effect field below. As a prefab it is never live,
        // so it gets no messages and no searches find it.
        ParticleSystem effect = Engine.Prefab(new GameObject("effect")).AddComponent<ParticleSystem>();

        // the arena's walls; enemies spawn outside them
        foreach ((float x, float y, float w, float h) in new[] { (5.5f, 0f, 1f, 12f), (-5.5f, 0f, 1f, 12f), (0f, 5.5f, 12f, 1f), (0f, -5.5f, 12f, 1f) })
        {
            GameObject wall = new GameObject("wall") { tag = "walls" };
            // The walls are one unit thick. For example, the right wall at x 5.5 with width 1
            // spans x 5 to 6, so the open arena runs from -5 to 5 on both axes.
            wall.transform.position = new Vector3(x, y, 0);
            // Walls have no Rigidbody2D, so Bounce never moves them. Only the body that hits a
            // wall is reflected.
            wall.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        }

        // The "score" tag is how the driving loop finds this text to print it.
        TMP_Text score = Text("score", "Score : 0");
        score.gameObject.tag = "score";
        score.gameObject.AddComponent<scorecounter>().text = score;

        GameObject hurtPanel = new GameObject("hurt panel");
        hurtPanel.AddComponent<CanvasGroup>();
        // Health gets this panel through its hurtpaneltint field below.
        hurtPanel.AddComponent<DamageFadePanel>();

        // the players' projectiles
        GameObject bulletPrefab = Bullet("bullet", true);
        // This is the only bullet with a solid collider. It gets OnCollisionEnter2D and has its
        // velocity reflected off walls, while the trigger bullets get OnTriggerEnter2D instead.
        GameObject bouncingPrefab = Bullet("bouncing bullet", false, ("isbouncy", true), ("bounc", 3));
        GameObject blastingPrefab = Bullet("blasting bullet", true, ("isblasting", true));
        // The blast area is a hidden child of the prefab. Each Instantiate copy therefore gets its
        // own blast child, and the copied field points at it.
        Set(blastingPrefab.GetComponent<bullet>(), ("blast_radius", BlastRadius(blastingPrefab, "bulletblast", 1.5f)));

        GameObject bombPrefab = Prefab("bomb", "bomb_body", 0.3f);
        // The Rigidbody2D is what lets the physics step move the bomb by its linearVelocity.
        bombPrefab.AddComponent<Rigidbody2D>();
        Bomb bomb = bombPrefab.AddComponent<Bomb>();
        bomb.blast_radius = BlastRadius(bombPrefab, "bomb", 3f);
        // A chained assignment, so all five effect fields share the one effect prefab.
        bomb.startEffect = bomb.particleEffect1 = bomb.particleEffect2 = bomb.particleEffect3 = bomb.particleEffect4 = effect;

        GameObject frisbeePrefab = Prefab("frisbee", "frisbee", 1.2f);
        frisbeePrefab.AddComponent<Rigidbody2D>();
        frisbeePrefab.AddComponent<frisbee>();

        GameObject veilPrefab = Prefab("veil", "veil", 0.8f);
        veilPrefab.AddComponent<Rigidbody2D>();
        Set(veilPrefab.AddComponent<Moonveil>(), ("active_duration", 1f));

        // A local function that closes over the prefabs and panels made above, so it must only be
        // called after they exist.
        GameObject Player(string name, string tag, int index, float x)
        {
            // A solid, non-trigger circle of radius 0.5 with no Rigidbody2D. Its contacts raise
            // OnCollisionEnter2D, but Bounce has nothing to reflect.
            GameObject player = Body(name, tag, 0.5f, false);
            // On layer 8, so the player's collider never meets layer-9 bullets.
            player.layer = PlayerLayer;
            player.transform.position = new Vector3(x, 0, 0);
            GameObject sprite = new GameObject("sprite");
            sprite.transform.parent = player.transform;
            // Each sword is its own root object rather than a child of the player, so it can pair
            // with the player's collider. It is also a trigger of the given reach. Because it
            // starts inactive, it gets no Awake and no contacts until it is shown.
            GameObject Sword(string swordName, float reach)
            {
                GameObject sword = Body(swordName, "player_sword", reach);
                Set(sword.AddComponent<circleSword>(), ("effect", effect), ("player", player));
                // The script is pointed at the same object it sits on.
                Set(sword.AddComponent<sworddeactivate>(), ("sword", sword));
                sword.SetActive(false);
                return sword;
            }

            Movement movement = player.AddComponent<Movement>();
            // There are three separate sources because GetComponent<AudioSource> would only ever
            // return the first one.
            movement.sword_sound = player.AddComponent<AudioSource>();
            movement.bullet_sound = player.AddComponent<AudioSource>();
            movement.dash_sound = player.AddComponent<AudioSource>();
            movement.bombprefab = bombPrefab;
            movement.bombspeed = 6f;
            movement.frisbeeprefab = frisbeePrefab;
            movement.frisbeespeed = 3f;
            // The field names must match the script's declared names exactly. Both piercing slots
            // are given the blasting bullet prefab.
            Set(movement, ("playerIndex", index), ("sprite", sprite),
                ("dashSpeed", 15f), ("dashcooldown", 1f), ("dashDuration", 0.2f),
                ("sword", Sword("sword", 1.5f)), ("duration_Sword", 0.2f),
                ("circleSword", Sword("circle sword", 2.5f)), ("duration_circleSword", 3f),
                ("moonveil_veilPrefab", veilPrefab), ("veilspawndisp", 1f), ("veilspeed", 8f),
                ("bulletprefab", bulletPrefab), ("bulletSpeed", 12f),
                ("bulletBouncingPrefab", bouncingPrefab), ("bulletBouncingSpeed", 10f),
                ("bulletPiercingPrefab", blastingPrefab), ("bulletPiercingSpeed", 8f));

            // A separate root object. The driving loop reads this slider's value through
            // health.barcontroller.hpbar.
            GameObject hpBar = new GameObject(name + " HP bar");
            hpBar.AddComponent<hpbarcontroller>().hpbar = hpBar.AddComponent<Slider>();
            Health health = player.AddComponent<Health>();
            health.hurt_sound = player.AddComponent<AudioSource>();
            // Returns the controller added on the bar object above.
            health.barcontroller = hpBar.GetComponent<hpbarcontroller>();
            Set(health, ("hurtpaneltint", hurtPanel));
            return player;
        }
        // The tags pair the knight with names[0] and the elf with names[1] in the printed HP
        // lines.
        Player("knight", "player1", 0, -1.5f);
        Player("elf", "player2", 1, 1.5f);

        // There is one input object per player, kept apart from the player bodies. The driving
        // loop matches each one to a player by the PlayerInput's playerIndex.
        for (int i = 0; i < 2; i++)
        {
            GameObject input = new GameObject("player input " + i);
            input.AddComponent<PlayerInput>();
            input.AddComponent<inputhandeler>();
        }

        // the enemies, each of which may drop an ability pickup
        GameObject ability = Prefab("ability", "Untagged", 0.5f);
        // The indicators are children of the pickup prefab, so Instantiate copies them with it,
        // and the abilityProvider's sprite fields are remapped to the copy's own children.
        GameObject Indicator(string name)
        {
            GameObject indicator = new GameObject(name);
            indicator.transform.parent = ability.transform;
            return indicator;
        }
        Set(ability.AddComponent<abilityProvider>(), ("time", 10f),
            ("altFireSprite", Indicator("alt fire")), ("meleeSprite", Indicator("melee")), ("primaryFireSprite", Indicator("primary fire")));

        // Each enemy is a trigger prefab of radius 0.5, tagged with its own name. Every kind is
        // given isBasic true and shares the pickup prefab.
        GameObject Enemy(string tag, float speed, int worth)
        {
            GameObject enemy = Prefab(tag, tag, 0.5f);
            EnemyScript script = enemy.AddComponent<EnemyScript>();
            script.speed = speed;
            script.ability_provider_prefab = ability;
            Set(script, ("isBasic", true), ("worthscore", worth));
            return enemy;
        }
        // The basic enemy has speed 2 and is worth 10.
        GameObject basic = Enemy("enemy", 2f, 10);

        GameObject fireball = Prefab("fireball", "fireball", 0.3f);
        fireball.AddComponent<Rigidbody2D>();
        fireball.AddComponent<Fireball>();
        GameObject wizard = Enemy("wizard", 1f, 30);
        // WizardEnemy sits beside EnemyScript on the same prefab. The wizard has speed 1 and is
        // worth 30.
        wizard.AddComponent<WizardEnemy>().fireballPrefab = fireball;

        GameObject bomber = Enemy("bomber", 2.5f, 20);
        ExplodingEnemy exploding = bomber.AddComponent<ExplodingEnemy>();
        // The bomber has speed 2.5 and is worth 20. Its blast area is a hidden child of radius 2.
        exploding.blast_radius = BlastRadius(bomber, "bomber_radius_enemy", 2f);
        exploding.startEffect = exploding.particleEffect1 = exploding.particleEffect2 = exploding.particleEffect3 = exploding.particleEffect4 = effect;

        GameObject dimPanel = new GameObject("dim panel");
        dimPanel.AddComponent<CanvasGroup>();
        dimPanel.SetActive(false);
        // Kept hidden until the spawner shows it. The driving loop prints this text only while it
        // is active.
        waveText = Text("wave text", "");
        waveText.gameObject.SetActive(false);
        WaveSpawner spawner = new GameObject("wave spawner").AddComponent<WaveSpawner>();
        // Each entry's tag matches its prefab's tag, and those tags are the ones the driving loop
        // searches for targets. The costs are basic 1, bomber 2 and wizard 3.
        spawner.enemyTypes = new List<WaveSpawner.Enemy>
        {
            new WaveSpawner.Enemy { prefab = basic, tag = "enemy", cost = 1 },
            new WaveSpawner.Enemy { prefab = wizard, tag = "wizard", cost = 3 },
            new WaveSpawner.Enemy { prefab = bomber, tag = "bomber", cost = 2 },
        };
        spawner.spawnPoints = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Four empty transforms, each parented to the spawner.
            spawner.spawnPoints[i] = new GameObject("spawn point " + i).transform;
            spawner.spawnPoints[i].parent = spawner.transform;
        }
        // The text field gets the wave text's GameObject, not the TMP_Text component.
        Set(spawner, ("paneldimgameobeject", dimPanel), ("text", waveText.gameObject));
    }

    public static void GameOver()
    {
        loaded = "GameOver";
        // A root RectTransform that holds the table's rows.
        Transform container = UI("entries", null).transform;
        Transform template = UI("entry template", container).transform;
        // The driving loop finds each row by its "pos" child and reads all three children by these
        // exact names.
        foreach (string name in new[] { "pos", "score", "name" }) Text(name, "", template);
        // The table gets the container and the row template.
        Set(new GameObject("highscore table").AddComponent<highscoretable>(), ("entryContainer", container), ("entryTemplate", template));
        GameObject buttons = new GameObject("game over screen");
        buttons.AddComponent<gameoverscreen>();
        // Both scripts sit on one object. The driving loop calls gameoverscreen.MainMenu to go
        // back to the menu.
        buttons.AddComponent<buttonscript>();
    }

    // sets a script's serialized fields, private ones included
    static T Set<T>(T component, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            // The lookup uses the static type T and does not search base classes for private
            // fields. A name it cannot find gives null, and SetValue then throws a
            // NullReferenceException, which stops the scene build.
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }

    static GameObject UI(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // In these classes, adding a RectTransform replaces the object's Transform. The parent is
        // therefore set on the new one, and null leaves the object at the root.
        go.AddComponent<RectTransform>().parent = parent;
        return go;
    }

    static TMP_Text Text(string name, string text, Transform parent = null)
    {
        // Each text gets its own object, so it can be shown, hidden or found on its own.
        TMP_Text tmp = UI(name, parent).AddComponent<TMP_Text>();
        tmp.text = text;
        return tmp;
    }

    /// <summary>
    /// Colliders are triggers unless told otherwise.
    /// </summary>
    static GameObject Body(string name, string tag, float radius, bool trigger = true, Transform parent = null)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Only copies made by Instantiate from this body are ever live.
    /// </summary>
    static GameObject Prefab(string name, string tag, float radius) => Engine.Prefab(Body(name, tag, radius));

    static GameObject BlastRadius(GameObject owner, string tag, float radius)
    {
        // Parented to the owner so that copies of the owner carry their own blast area. It starts
        // hidden.
        GameObject blast = Body("blast radius", tag, radius, true, owner.transform);
        blast.SetActive(false);
        return blast;
    }

    static GameObject Bullet(string name, bool trigger, params (string field, object value)[] fields)
    {
        // A trigger or solid circle of radius 0.15, tagged player_bullet.
        GameObject prefab = Engine.Prefab(Body(name, "player_bullet", 0.15f, trigger));
        // The bullet layer, which never meets the player layer.
        prefab.layer = BulletLayer;
        prefab.AddComponent<Rigidbody2D>();
        Set(prefab.AddComponent<bullet>(), fields);
        return prefab;
    }
}
