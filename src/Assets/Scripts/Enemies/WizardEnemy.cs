/*
 * An enemy that keeps a middle distance from the nearer of two tagged players and casts aimed
 * fireballs at them. Each frame Update bails out while EnemyScript reports whileOutsideWalls,
 * handles death, refreshes the target, then either drifts toward reflexVector during stun or runs
 * movement and attack. A cast is a two-step timer: StartCasting sets castTimer, HandleAttack
 * counts it down and calls CastFireball, and movement pauses while isCasting is true.
 */
using UnityEngine;

public class WizardEnemy : MonoBehaviour
{

    // Movement
    public float followSpeed = 3f;

    // Combat
    [Header("Combat Settings")]
    public int health = 40;
    public int playerBulletDamage = 50;
    public int playerSwordDamage = 50;
    public int bombDamage = 150;

    // Stunned 
    [Header("Stun Settings")]
    [SerializeField]
    private float stunDuration = 0.2f;
    private Vector2 reflexVector = Vector2.zero;

    // Player Tracking
    [Header("Player Tracking")]
    public GameObject player1;
    public GameObject player2;
    private GameObject currentPlayer;
    private float stunCooldown = 0;

    // Spellcasting
    [Header("Spellcasting")]
    public float attackRange = 5f;
    public float minRange = 3f;
    public GameObject fireballPrefab;
    public float fireballSpeed = 7f;
    public float attackCooldown = 3f;
    public float castTime = 0.5f;

    // Timers
    private float attackTimer;
    private bool isCasting = false;
    private float castTimer;

    private void Start()
    {
        player1 = GameObject.FindGameObjectWithTag("player1");
        player2 = GameObject.FindGameObjectWithTag("player2");
        // Starting at the full cooldown means the first cast waits attackCooldown seconds after
        // spawning.
        attackTimer = attackCooldown;
    }

    private void Update()
    {
        if (GetComponent<EnemyScript>().whileOutsideWalls) {  return; }
        if (health <= 0)
        {
            Destroy(gameObject);
            return;
        }
        UpdateCurrentPlayer();

        // Stun returns before HandleAttack, so attackTimer and castTimer are frozen while stunned.
        if (stunCooldown > 0)
        {
            DamageReflex(reflexVector);
            stunCooldown -= Time.deltaTime;
            return;
        }

        if (currentPlayer != null)
        {
            float distanceToPlayer = Vector2.Distance(transform.position, currentPlayer.transform.position);

            if (!isCasting)
            {
                HandleMovement(distanceToPlayer);
            }

            HandleAttack(distanceToPlayer);
        }
    }

    private void UpdateCurrentPlayer()
    {
        // If either player is missing, currentPlayer keeps its last value; it starts null, so the
        // wizard stays idle until both exist.
        if (player1 == null || player2 == null) return;

        float distToP1 = Vector2.Distance(transform.position, player1.transform.position);
        float distToP2 = Vector2.Distance(transform.position, player2.transform.position);

        currentPlayer = (distToP1 < distToP2) ? player1 : player2;
    }

    /// <summary>
    /// Three bands: beyond attackRange it approaches, inside minRange it backs away, and in between
    /// it holds still. With the defaults 5 and 3, a player 4 units away leaves the wizard standing.
    /// </summary>
    private void HandleMovement(float distanceToPlayer)
    {
        Vector2 directionToPlayer = (currentPlayer.transform.position - transform.position);
        directionToPlayer.Normalize();
        if (distanceToPlayer > attackRange)
        {
            transform.position = Vector2.MoveTowards(
                transform.position,
                currentPlayer.transform.position,
                followSpeed * Time.deltaTime
            );
        }
        else if(distanceToPlayer < minRange) {
            // The target is one unit behind the wizard along the away direction, so each step
            // moves followSpeed times frame time away from the player.
            transform.position = Vector2.MoveTowards(
                transform.position, 
                transform.position - new Vector3(directionToPlayer.x, directionToPlayer.y, 0), 
                followSpeed * Time.deltaTime);
        }
    }

    private void HandleAttack(float distanceToPlayer)
    {
        // attackTimer keeps falling during a cast but is reset to attackCooldown when the fireball
        // is released.
        attackTimer -= Time.deltaTime;

        if (isCasting)
        {
            castTimer -= Time.deltaTime;
            if (castTimer <= 0)
            {
                CastFireball();
                isCasting = false;
                attackTimer = attackCooldown;
            }
            return;
        }

        // A cast only begins inside the minRange to attackRange band; once begun it completes even
        // if the player leaves it, aiming at the current target at release.
        if (attackTimer <= 0 && distanceToPlayer <= attackRange && distanceToPlayer >= minRange)
        {
            StartCasting();
        }


    }

    private void StartCasting()
    {
        isCasting = true;
        castTimer = castTime;
    }

    private void CastFireball()
    {
        if (fireballPrefab == null || currentPlayer == null) {
            return;
        }

        Vector2 direction = (currentPlayer.transform.position - transform.position).normalized;

        GameObject fireball = Instantiate(fireballPrefab, transform.position, Quaternion.identity);

        Rigidbody2D rb = fireball.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            rb.linearVelocity = direction * fireballSpeed;
        }

        // Atan2 turns the direction into degrees about the z axis so the fireball's x axis points
        // along its flight; a straight-up shot gives 90 degrees.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        fireball.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    private void DamageReflex(Vector2 direction)
    {
        transform.position = Vector2.MoveTowards(transform.position, direction, followSpeed * Time.deltaTime);
    }
}
