/*
 * Each test here checks one weapon kind, a throw or the older spawner by setting its state field
 * directly rather than through a pickup. Enemies are placed at known spots with enough health to
 * read the damage. Flight, hold and blast times are bracketed between asserts over runs of known
 * length.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules the jobs rest on, where a job's own test would not see a fault.
public class RuleTests : GameTest
{
    [Fact]
    public void MoonveilSendsAVeilAndTheCircleSwordFollowsThePlayerUntilItsDuration()
    {
        Game();
        Movement knight = Mover(0);
        EnemyScript enemy = Enemy(0, -1.5f, 4f);
        // The moonveil attack reaches a walker at y 4 and leaves it at 65 within 0.2 s.
        knight.curmeleestate = Movement.MeleeAttack.moonveil;
        knight.Attack(true);
        Run(0.2f);
        Assert.Equal(65, enemy.en_health);

        Object.Destroy(enemy.gameObject);
        Run(0.2f);
        knight.curmeleestate = Movement.MeleeAttack.circleSword;
        knight.Attack(true);
        // The knight moves right while the circle sword is out. After 1 s their x matches, and the
        // sword is gone by 3.1 s.
        knight.Move(new Vector2(1, 0));
        Run(1f);
        Assert.Equal(knight.transform.position.x, Sword("circle sword").transform.position.x, 3);
        Run(2.1f);
        Assert.Null(Sword("circle sword"));
    }

    [Fact]
    public void BouncingBulletBouncesOffTheWallsItsNumberOfTimesThenIsGone()
    {
        Game();
        Movement elf = Mover(1);
        elf.curfirestate = Movement.FireState.wallBouncingBullet;
        OneShot(elf);
        Rigidbody2D shot = GameObject.FindGameObjectWithTag("player_bullet").GetComponent<Rigidbody2D>();
        // By 0.7 s the shot has bounced and heads down. It is still alive at 3.1 s after three
        // bounces and gone by 3.5 s.
        Run(0.7f);
        Assert.True(shot.linearVelocity.y < 0);
        Run(2.4f);
        Assert.True(shot, "three bounces");
        Run(0.4f);
        Assert.False(shot);
    }

    [Fact]
    public void BlastingBulletStopsOnAnEnemyAndBlastsThoseAround()
    {
        Game();
        // The second walker stands 1.3 to the right of the first. Health of 1000 keeps both alive
        // so their losses can be read.
        EnemyScript hit = Enemy(0, 1.5f, 3f), near = Enemy(0, 2.8f, 3f);
        hit.en_health = near.en_health = 1000;
        Movement elf = Mover(1);
        elf.curfirestate = Movement.FireState.blastingBullet;
        OneShot(elf);
        Run(0.26f);
        Assert.Equal(Vector2.zero, GameObject.FindGameObjectWithTag("player_bullet").GetComponent<Rigidbody2D>().linearVelocity);
        Run(0.2f);
        // The bullet stops by 0.26 s and is gone by 0.46 s. The struck walker loses 60 for the hit
        // and 100 for the blast, and its neighbour only the 100.
        Assert.Equal(1000 - 60 - 100, hit.en_health);
        Assert.Equal(1000 - 100, near.en_health);
        Assert.Empty(GameObject.FindGameObjectsWithTag("player_bullet"));
    }

    [Fact]
    public void BombWithNoEnemyStopsAndBlowsAfterItsTime()
    {
        Game();
        Mover(0).AltFire(true);
        Rigidbody2D bomb = GameObject.FindGameObjectWithTag("bomb_body").GetComponent<Rigidbody2D>();
        // With nothing to hit, the bomb still moves up at 2.9 s, stops by 3.1 s and is gone by 4.2
        // s.
        Run(2.9f);
        Assert.True(bomb.linearVelocity.y > 0);
        Run(0.2f);
        Assert.Equal(Vector2.zero, bomb.linearVelocity);
        Run(1.1f);
        Assert.False(bomb);
    }

    [Fact]
    public void FrisbeeFliesWaitsHoldsAndHurtsEnemiesInsideThenReturnsToItsThrower()
    {
        Game();
        Movement knight = Mover(0);
        knight.altfirestate = Movement.altFireBullet.frisbee;
        knight.AltFire(true);
        GameObject disc = GameObject.FindGameObjectWithTag("frisbee");
        Run(1.1f);
        Vector3 stop = disc.transform.position;
        // The disc stops near y 4 by 1.1 s. A walker put 0.5 beside it loses 200 in one second and
        // is held within 0.5 of the stop, while the disc stays put.
        Assert.Equal(4f, stop.y, 1);
        EnemyScript enemy = Enemy(0, stop.x + 0.5f, stop.y);
        enemy.en_health = 1000;
        Run(1f);
        Assert.Equal(stop, disc.transform.position);
        Assert.Equal(800, enemy.en_health);
        Assert.True(Vector2.Distance(enemy.transform.position, stop) < 0.5f, "held");
        Run(2.6f);
        // By 4.7 s the disc is within 3.5 of the knight on its way back, and it is gone by 5.2 s.
        Assert.True(Distance(knight, disc) < 3.5f, "coming back");
        Run(0.5f);
        Assert.False(disc);
    }

    [Fact]
    public void OlderSpawnerBringsEachWaveOfItsTable()
    {
        Game();
        // The older spawner is added and given the current spawner's three prefabs.
        Spawnnemy old = new GameObject("spawner").AddComponent<Spawnnemy>();
        old.enemy = spawner.enemyTypes[0].prefab;
        old.wizard_enemy = spawner.enemyTypes[1].prefab;
        old.bomber_enemy = spawner.enemyTypes[2].prefab;
        var seen = new HashSet<GameObject>();
        // The set is shared by both calls, so each enemy is counted once by tag and then
        // destroyed.
        int[] Wave(float seconds)
        {
            var counts = new int[3];
            for (int frame = 0; frame < seconds / Step; frame++)
            {
                Engine.Frame(Step);
                foreach (EnemyScript enemy in All<EnemyScript>().Where(e => seen.Add(e.gameObject)))
                {
                    counts[System.Array.IndexOf(new[] { "enemy", "wizard", "bomber" }, enemy.tag)]++;
                    Object.Destroy(enemy.gameObject);
                }
            }
            return counts;
        }
        // The first 6 s bring ten walkers. The next 15 s bring 15 walkers, 2 wizards and 2
        // bombers.
        Assert.Equal(new[] { 10, 0, 0 }, Wave(6f));
        Assert.Equal(new[] { 15, 2, 2 }, Wave(15f));
    }
}
