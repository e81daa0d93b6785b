/*
 * Each test drives one game job through the calls that player input or the menus would make, then
 * reads the result from screen objects, PlayerPrefs or the scene name. Every test restarts the
 * scenes with its own prefs file, so positions start from known places: the knight at x -1.5 and
 * the elf at x 1.5, as the asserts expect. Speeds, damage and cooldowns are read between runs of
 * known length, so each timing is bracketed between two asserts: one before the change and one
 * after it.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test a job the game does, from the main menu to the high-score table.
public class JobTests : GameTest
{
    [Fact]
    public void MenuPlayAsksForTheNamesThenStoresThemAndLoadsTheGame()
    {
        // The name fields exist only after the first Play press, so the menu starts with no
        // TMP_Text at all.
        mainmenuscript menu = Find<mainmenuscript>();
        Assert.Empty(All<TMP_Text>());
        menu.firstMainmenuplay();
        TMP_Text[] names = All<TMP_Text>();
        names[0].text = "Ann";
        names[1].text = "Ben";
        menu.play();
        // The scene change waits for the end of a frame, so one frame runs before the names and
        // the scene are read. The two names come back stored as "Ann ,Ben".
        Engine.Frame(Step);
        Assert.Equal("Ann ,Ben", PlayerPrefs.GetString("curPlayer"));
        Assert.Equal("Game", Scenes.loaded);

        // Restarting the scenes brings back the main menu, and quit from there must stop the
        // engine loop.
        Scenes.Start();
        Find<mainmenuscript>().quit();
        Assert.False(Engine.running);
    }

    [Fact]
    public void EachPlayerInputDrivesTheMovementOfItsIndex()
    {
        Game();
        // Index 1 is the elf. It moves and looks right, then attacks, which for the elf fires a
        // bullet heading in +x.
        Input(1).OnInput(Press(new Vector2(1, 0)));
        Input(1).OnLook(Press(new Vector2(1, 0)));
        Input(1).OnAttack(Press(true));
        // The knight's attack brings out the sword. Alt fire given as the float 1 counts as
        // pressed because it is at least 0.5.
        Input(0).OnAttack(Press(true));
        Input(0).OnAltFire(Press(1f));
        Run(0.1f);
        // In 0.1 s at the 5 units a second that the speed test finds, the elf goes from 1.5 to 2.
        // The knight, given no move, stays at -1.5.
        Assert.Equal(1.5f + 0.5f, Player(1).transform.position.x, 2);
        Assert.Equal(-1.5f, Player(0).transform.position.x, 2);
        Assert.True(GameObject.FindGameObjectWithTag("player_bullet").GetComponent<Rigidbody2D>().linearVelocity.x > 0);
        Assert.NotNull(Sword("sword"));
        Assert.Single(GameObject.FindGameObjectsWithTag("bomb_body"));
        // Only the elf's Movement reports firing.
        Assert.Single(All<Movement>(), m => m.firing);

        // The dash covers 1.5 in 0.1 s, or 15 units a second, so the elf goes from 2 to 3.5.
        Input(1).OnDash();
        Run(0.1f);
        Assert.Equal(2f + 1.5f, Player(1).transform.position.x, 2);
    }

    [Fact]
    public void MovesAtSpeedAndDashesAtDashSpeedNotAgainWithinTheCooldown()
    {
        Game();
        Movement knight = Mover(0);
        // Local helper that runs the given time and returns how far the knight rose in y.
        float Moved(float seconds)
        {
            float y = knight.transform.position.y;
            Run(seconds);
            return knight.transform.position.y - y;
        }
        knight.Move(new Vector2(0, 1));
        // Walking covers 1 unit in 0.2 s, and a dash covers 3 in the same time.
        Assert.Equal(1f, Moved(0.2f), 2);
        knight.LetDash();
        Assert.Equal(3f, Moved(0.2f), 2);
        // A second dash right after the first is refused, so the knight is back to 1 unit. After a
        // further 0.9 s, 1.3 s after the first dash, a dash is allowed again.
        knight.LetDash();
        Assert.Equal(1f, Moved(0.2f), 2);
        Run(0.9f);
        knight.LetDash();
        Assert.Equal(3f, Moved(0.2f), 2);
    }

    [Fact]
    public void TheSwordHitsAnEnemyInReachAndSwingsOncePerAttackDuration()
    {
        Game();
        // The walker is placed at the knight's x, within sword reach.
        EnemyScript enemy = Enemy(0, -1.5f, 1.5f);
        Movement knight = Mover(0);
        knight.Attack(true);
        Run(0.1f);
        Assert.Equal(50, enemy.en_health);
        Assert.True(Distance(enemy, Player(0)) > 2, "knocked back out of reach");

        // 0.26 s after the swing the sword is gone, but a new attack is still refused. By 0.32 s
        // an attack is accepted, so one swing lasts between these two times.
        Run(0.16f);
        Assert.Null(Sword("sword"));
        knight.Attack(true);
        Assert.Null(Sword("sword"));
        Run(0.06f);
        knight.Attack(true);
        Assert.NotNull(Sword("sword"));
    }

    [Fact]
    public void TheElfsBulletHitsAndEachKindFiresAtItsOwnRate()
    {
        Game();
        // The walker is placed at the elf's x, and one shot leaves it at 40.
        EnemyScript enemy = Enemy(0, 1.5f, 3f);
        Movement elf = Mover(1);
        OneShot(elf);
        Run(0.3f);
        Assert.Equal(40, enemy.en_health);
        Object.Destroy(enemy.gameObject);

        // Helper that sets the kind and fires once, then waits so the previous kind's cooldown is
        // over. It counts the bullets still flying, then holds fire for 30 frames (0.6 s). The set
        // keeps every bullet seen, even one that dies mid-window, and the earlier flyers are
        // subtracted.
        int Shots(Movement.FireState kind)
        {
            elf.curfirestate = kind;
            OneShot(elf);
            Run(0.5f);
            var seen = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("player_bullet"));
            int flying = seen.Count;
            elf.OnFire(true);
            for (int frame = 0; frame < 30; frame++)
            {
                Engine.Frame(Step);
                seen.UnionWith(GameObject.FindGameObjectsWithTag("player_bullet"));
            }
            elf.OnFire(false);
            return seen.Count - flying;
        }
        // in 0.6 s: one shot every 0.15 s, 0.1 s and 0.4 s (plus a frame)
        Assert.Equal(4, Shots(Movement.FireState.singleBullet));
        // Taking each gap as its time plus one 0.02 frame, shots start at 0.02 s. The single
        // bullet gives 0.02, 0.19, 0.36 and 0.53. The bouncing kind gives five, up to 0.50. The
        // blasting kind gives 0.02 and 0.44.
        Assert.Equal(5, Shots(Movement.FireState.wallBouncingBullet));
        Assert.Equal(2, Shots(Movement.FireState.blastingBullet));
    }

    [Fact]
    public void TheBombBlowsOnAnEnemyAndAltFireWaitsItsCooldown()
    {
        Game();
        // The walker is placed at the knight's x. The second alt fire in the same frame must not
        // throw a second bomb.
        EnemyScript enemy = Enemy(0, -1.5f, 3.5f);
        Movement knight = Mover(0);
        knight.AltFire(true);
        knight.AltFire(true);
        Assert.Single(GameObject.FindGameObjectsWithTag("bomb_body"));
        Run(1.5f);
        Assert.False(enemy, "150 from the blast");
        Assert.Empty(GameObject.FindGameObjectsWithTag("bomb_body"));

        // Right after the blast, alt fire is refused. 3.6 s later, 5.1 s after the throw, it
        // throws again.
        knight.AltFire(true);
        Assert.Empty(GameObject.FindGameObjectsWithTag("bomb_body"));
        Run(3.6f);
        knight.AltFire(true);
        Assert.Single(GameObject.FindGameObjectsWithTag("bomb_body"));
    }

    [Fact]
    public void AnEnemyDropsAnAbilityThatThePlayerHoldsForItsTime()
    {
        Game();
        // Three walkers set to drop and killed at once give three pickups. The fourth, not set to
        // drop, adds none.
        foreach (float x in new[] { -3f, 0f, 3f })
        {
            EnemyScript enemy = Enemy(0, x, 3f);
            enemy.willDropAbility = true;
            enemy.en_health = 0;
        }
        Enemy(0, 0f, -3f).en_health = 0;
        Run(0.04f);
        abilityProvider[] pickups = All<abilityProvider>();
        Assert.Equal(3, pickups.Length);

        Movement knight = Mover(0), elf = Mover(1);
        // the elf leaves a melee pickup where it lies
        pickups[0].forMelee = true;
        pickups[0].changealtfire = false;
        pickups[0].transform.position = elf.transform.position;
        Run(0.04f);
        Assert.Equal(3, All<abilityProvider>().Length);
        // An unchanged pickup count and a firechange still false show the elf did not take it.
        Assert.False(elf.firechange);

        // one of each kind, as a drop sets it: melee to the knight, gun and alt fire to the elf
        (bool melee, bool altFire, Movement taker)[] kinds = { (true, false, knight), (false, false, elf), (false, true, elf) };
        // Each pickup is given its kind and moved onto its taker, and all three are taken within
        // 0.04 s.
        for (int i = 0; i < 3; i++)
        {
            pickups[i].forMelee = kinds[i].melee;
            pickups[i].changealtfire = kinds[i].altFire;
            pickups[i].set(0.7f);
            pickups[i].transform.position = kinds[i].taker.transform.position;
        }
        Run(0.04f);
        Assert.Empty(All<abilityProvider>());
        // All three abilities still hold after 9.8 s. 0.4 s later they are back to basic sword,
        // single bullet and bomb, so each lasts between about 9.8 and 10.2 s.
        Run(9.8f);
        Assert.Equal(Movement.MeleeAttack.circleSword, knight.curmeleestate);
        Assert.Equal(Movement.FireState.blastingBullet, elf.curfirestate);
        Assert.Equal(Movement.altFireBullet.frisbee, elf.altfirestate);
        Run(0.4f);
        Assert.Equal(Movement.MeleeAttack.basicSword, knight.curmeleestate);
        Assert.Equal(Movement.FireState.singleBullet, elf.curfirestate);
        Assert.Equal(Movement.altFireBullet.bomb, elf.altfirestate);
    }

    [Fact]
    public void AWalkerComesInOverTheWallsChasesTheNearestPlayerAndDiesOfItsWounds()
    {
        Game();
        // The walker is spawned at x 11 with whileOutsideWalls left as the prefab sets it. After
        // 2.5 s it is at x 6 and still outside; by 4 s it is inside.
        EnemyScript enemy = Object.Instantiate(spawner.enemyTypes[0].prefab, new Vector3(11, 0, 0), Quaternion.identity).GetComponent<EnemyScript>();
        Run(2.5f);
        Assert.True(enemy.whileOutsideWalls);
        Assert.Equal(6f, enemy.transform.position.x, 1);
        Run(1.5f);
        Assert.False(enemy.whileOutsideWalls);
        // The elf at x 1.5 is nearer than the knight at -1.5, so it is chased first. Put next to
        // the knight, the walker switches to him within 0.1 s.
        Assert.Same(Player(1), enemy.cur_player);

        enemy.transform.position = Player(0).transform.position + new Vector3(0, 1.5f, 0);
        Run(0.1f);
        Assert.Same(Player(0), enemy.cur_player);
        Mover(0).Attack(true);
        Run(0.1f);
        Assert.Equal(50, enemy.en_health);
        Assert.True(Distance(enemy, Player(0)) > 2, "stunned and pushed back");
        // It takes two sword hits: the first leaves 50, and the second, after the knockback and a
        // 0.5 s wait, kills.
        Run(0.5f);
        Mover(0).Attack(true);
        Run(0.3f);
        Assert.False(enemy);
    }

    [Fact]
    public void TheWizardKeepsItsRangeAndCastsAFireballEachCooldown()
    {
        Game();
        // The wizard is placed at the elf's x and checked once a second. It must stay between just
        // under minRange and attackRange.
        EnemyScript wizard = Enemy(1, 1.5f, 4.5f);
        WizardEnemy caster = wizard.GetComponent<WizardEnemy>();
        Slider hp = Player(1).GetComponent<Health>().barcontroller.hpbar;
        for (int i = 0; i < 4; i++)
        {
            Run(1f);
            Assert.InRange(Distance(wizard, Player(1)), caster.minRange - 0.1f, caster.attackRange);
        }
        // By 4 s one fireball has hit the elf for 15 and none is in flight. The next hit lands
        // after 6.5 s and by 8 s, taking HP to 70.
        Assert.Equal(85, hp.value);
        Assert.Empty(GameObject.FindGameObjectsWithTag("fireball"));
        Run(2.5f);
        Assert.Equal(85, hp.value);
        Run(1.5f);
        Assert.Equal(70, hp.value);
    }

    [Fact]
    public void TheBomberBlowsUpOnTouchingAPlayerAndHurtsThoseInReach()
    {
        Game();
        Run(1f);
        EnemyScript bomber = Enemy(2, 1.5f, 3f);
        Run(0.5f);
        // The bomber is alive at 0.5 s and gone by 2 s. The elf loses 20, while the knight at x
        // -1.5 is out of reach and stays at 100.
        Assert.True(bomber);
        Run(1.5f);
        Assert.False(bomber);
        Assert.Equal(80, Player(1).GetComponent<Health>().barcontroller.hpbar.value);
        Assert.Equal(100, Player(0).GetComponent<Health>().barcontroller.hpbar.value);
    }

    [Fact]
    public void EachWaveShowsItsTextAndBuysItsEnemiesWithItsBudget()
    {
        Game(waves: true);
        Run(0.6f);
        // By 0.6 s the tweens have ended: the dim panel is fully shown and the wave text is at
        // full scale. By 2.6 s the text is hidden.
        CanvasGroup dim = All<CanvasGroup>().Single(c => c.gameObject.name == "dim panel");
        Assert.Equal("Wave 1", Scenes.waveText.text);
        Assert.Equal(1f, dim.alpha, 3);
        Assert.Equal(1f, Scenes.waveText.rectTransform.localScale.x, 3);
        Run(2f);
        Assert.False(Scenes.waveText.gameObject.activeSelf);

        Dictionary<string, int> cost = spawner.enemyTypes.ToDictionary(e => e.tag, e => e.cost);
        var seen = new HashSet<GameObject>();
        // For waves 1 and 2, each new enemy is priced once through the set. It is checked to
        // appear 10 to 15 units from the origin and not to drop, then destroyed. The loop stops at
        // the next wave's text or after 2000 frames (40 s).
        foreach (int wave in new[] { 1, 2 })
        {
            int spent = 0;
            for (int frame = 0; frame < 2000 && Scenes.waveText.text != $"Wave {wave + 1}"; frame++)
            {
                Engine.Frame(Step);
                foreach (GameObject enemy in cost.Keys.SelectMany(GameObject.FindGameObjectsWithTag).Where(seen.Add))
                {
                    spent += cost[enemy.tag];
                    Assert.InRange(Vector3.Magnitude(enemy.transform.position), 10f, 15f);
                    Assert.False(enemy.GetComponent<EnemyScript>().willDropAbility);
                    Object.Destroy(enemy);
                }
            }
            // The spent budget is the wave number times waveBudgetMultiplier, so wave 2 spends
            // twice the multiplier.
            Assert.Equal(wave * spawner.waveBudgetMultiplier, spent);
        }
    }

    [Fact]
    public void TouchingAnEnemyCostsTenAtMostOnceASecondAndNoHealthEndsTheGame()
    {
        Game();
        Health knight = Player(0).GetComponent<Health>();
        CanvasGroup flash = All<CanvasGroup>().Single(c => c.gameObject.name == "hurt panel");
        // This kill is the only one scored, which gives the 10 saved at game over.
        Enemy(0, 0f, 3f).en_health = 0;
        Run(1f);
        // A walker touching the knight takes 10 HP, plays the hurt sound and shows the hurt panel
        // fully.
        Enemy(0, -1.5f, 0.8f);
        Run(0.2f);
        Assert.Equal(90, knight.barcontroller.hpbar.value);
        Assert.True(knight.hurt_sound.isPlaying);
        Assert.Equal(1f, flash.alpha);
        // A second touch within 0.6 s costs nothing, and the panel has faded back to 0.
        Enemy(0, -1.5f, -0.8f);
        Run(0.6f);
        Assert.Equal(90, knight.barcontroller.hpbar.value);
        Assert.Equal(0f, flash.alpha);

        // 1.2 s after the first hit, with HP set to 10, one more touch brings it to 0. That loads
        // the game-over scene and saves the score.
        Run(0.4f);
        knight.barcontroller.hpbar.value = 10;
        Enemy(0, -2.3f, 0f);
        Run(0.04f);
        Assert.Equal("GameOver", Scenes.loaded);
        Assert.Equal(10, PlayerPrefs.GetInt("currentScore"));
    }

    [Fact]
    public void TheScoreTextGrowsWithEachKill()
    {
        Game();
        TMP_Text score = GameObject.FindGameObjectWithTag("score").GetComponent<TMP_Text>();
        // A walker kill adds 10 and a wizard kill adds 30.
        Assert.Equal("Score : 0", score.text);
        Enemy(0, 0f, 3f).en_health = 0;
        Run(0.04f);
        Assert.Equal("Score : 10", score.text);
        Enemy(1, 0f, 3f).en_health = 0;
        Run(0.04f);
        Assert.Equal("Score : 40", score.text);
    }

    [Fact]
    public void GameOverAddsThisGameToTheSavedTableAndShowsTheBestTenInOrder()
    {
        // Rows are read top to bottom by anchored y, each as pos, score and name.
        string[] Rows() => All<RectTransform>().Where(t => t.Find("pos") != null).OrderByDescending(t => t.anchoredPosition.y)
            .Select(t => $"{t.Find("pos").GetComponent<TMP_Text>().text} {t.Find("score").GetComponent<TMP_Text>().text} {t.Find("name").GetComponent<TMP_Text>().text}").ToArray();
        PlayerPrefs.SetString("curPlayer", "A ,B");
        PlayerPrefs.SetInt("currentScore", 50);
        Load("GameOver");
        // The first game makes a one-row table.
        Assert.Equal(new[] { "1st 50 A ,B" }, Rows());

        // After ten more games the table shows the best ten, 100 down to 10, so the 5 is left off.
        int[] scores = { 30, 90, 10, 70, 20, 100, 40, 80, 60, 5 };
        foreach (int score in scores)
        {
            PlayerPrefs.SetInt("currentScore", score);
            Load("GameOver");
        }
        Assert.Equal(new[] { "1st 100 A ,B", "2nd 90 A ,B", "3rd 80 A ,B", "4th 70 A ,B", "5th 60 A ,B",
                             "6th 50 A ,B", "7th 40 A ,B", "8th 30 A ,B", "9th 20 A ,B", "10th 10 A ,B" }, Rows());

        // Once the path is set again, the stored table still holds all eleven games. Only the
        // display stops at ten.
        PlayerPrefs.path = PlayerPrefs.path;
        Assert.Equal(11, JsonUtility.FromJson<highscoretable.highscores>(PlayerPrefs.GetString("highscoreTable")).highscoreEntryList.Count);
    }

    [Fact]
    public void GameOverButtonsGoBackToTheMainMenu()
    {
        // The main-menu button and retry both lead back to the main menu after a frame.
        Load("GameOver");
        Find<gameoverscreen>().MainMenu();
        Engine.Frame(Step);
        Assert.Equal("MainMenu", Scenes.loaded);
        Load("GameOver");
        Find<buttonscript>().retry();
        Engine.Frame(Step);
        Assert.Equal("MainMenu", Scenes.loaded);
    }
}
