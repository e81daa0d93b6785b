/*
 * Drives one player: input callbacks such as Move, Rotateindirection, LetDash, Attack, OnFire and
 * AltFire only store state or start an action, and Update applies it each frame. The root moves
 * while a separate sprite object carries the facing, and every shot, sword and thrown object is
 * placed and aimed from that sprite's position and up axis. Awake records the starting fire modes
 * and interval so timed weapon changes, flagged with altfirechange, firechange or meleechange plus
 * a time, fall back to them when Update's countdown runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class Movement : MonoBehaviour
{
    [Header("Movement Things")]

    public CircleCollider2D pl_collider;
    // When the player moves.
    private Vector2 direction;
    [SerializeField]
    private float speed = 5f;

    //Which Player this is
    [SerializeField]
    private int playerIndex;

    //Dash Things
    [SerializeField]
    private float dashSpeed;
    [SerializeField]
    private float dashcooldown;
    /// <summary>
    /// Time left before another dash; Update only lowers it while not dashing.
    /// </summary>
    private float dashcool;
    [SerializeField]
    private float dashDuration;
    private bool isDashing;

    //Rigidbody
    private Rigidbody2D rb;


    //Sprite Game Object
    [SerializeField]
    private GameObject sprite;

    //melee attacks
    [Header("player melee Attack")]

    public MeleeAttack curmeleestate;
    public bool meleechange = false;
    public float meleechangetime;
    [SerializeField]
    private GameObject sword;
    [SerializeField]
    private float attackduration = 0.3f;
    private float attackdr;
    [SerializeField]
    private GameObject moonveil_veilPrefab;
    [SerializeField]
    private float veilspawndisp;
    [SerializeField]
    private float veilspeed;
    [SerializeField]
    private GameObject circleSword;
    [SerializeField]
    private float duration_circleSword;
    [SerializeField]
    private float duration_Sword;

    //Ranged attacks.
    [SerializeField]
    private GameObject bulletprefab;
    [SerializeField]
    private float bulletSpeed;
    [SerializeField]
    private GameObject bulletBouncingPrefab;
    [SerializeField]
    private float bulletBouncingSpeed;
    [SerializeField]
    private GameObject bulletPiercingPrefab;
    [SerializeField]
    private float bulletPiercingSpeed;
    public bool firing = false;
    [SerializeField]
    private float firecd = 0.15f;
    [SerializeField]
    private float bouncing_firecd = 0.1f;
    [SerializeField]
    private float piercing_firecd = 0.4f;
    /// <summary>
    /// Time until the next shot while firing is held; Update lowers it every frame, so it is
    /// usually already negative when fire is pressed and the first shot comes at once.
    /// </summary>
    private float firingcooldown = 0.02f;
    /// <summary>
    /// The single-bullet interval as set at Awake; bulletfire restores firecd to it whenever that
    /// mode fires.
    /// </summary>
    private float start_firecd;

    //sounds
    public AudioSource sword_sound;
    public AudioSource bullet_sound;
    public AudioSource dash_sound;

    //alt-fire

    public FireState curfirestate;
    public bool altfirechange = false;
    public bool firechange = false;
    public float altfirechangetime; 
    public float firechangetime; 

    public altFireBullet altfirestate;
    public altFireBullet startaltfirestate;
    public FireState startfirestate;
    public GameObject bombprefab;
    public float bombspeed;
    public GameObject frisbeeprefab;
    public float frisbeespeed = 10f;
    public float altFirecd = 5f;

    /// <summary>
    /// Starting below zero makes the alternate fire available right away.
    /// </summary>
    public float altFirecd_t = -1f;

    //Important Functions
    private void Awake()
    {
        // Have to get the rigidbody
        rb = GetComponent<Rigidbody2D>();
        pl_collider = GetComponent<CircleCollider2D>();
        // These starting values are what timed changes revert to; firecd is saved too because
        // bulletfire overwrites it per mode.
        startfirestate = curfirestate;
        startaltfirestate = altfirestate;
        start_firecd = firecd;
    }
    private void Update()
    {
        attackdr -= Time.deltaTime;

        if (altfirechange)
        {
            // The timer is checked before it is lowered, so the revert happens on the first frame
            // after it has dropped below zero.
            if(altfirechangetime < 0 )
            {
                altfirestate = startaltfirestate;
                altfirechange = false;
            }
            altfirechangetime-= Time.deltaTime;
        }
        if (firechange)
        {
            if (firechangetime < 0)
            {
                curfirestate = startfirestate;
                firechange = false;
            }
            firechangetime-= Time.deltaTime;
        }

        if (meleechange)
        {
            if (meleechangetime < 0)
            {
                // Melee always reverts to basicSword rather than to a saved starting state.
                curmeleestate = MeleeAttack.basicSword;
                meleechange = false;
            }
            meleechangetime -= Time.deltaTime;
        }

        altFirecd_t -= Time.deltaTime;


        // The sprite is kept 0.063 units left of the root in world space every frame.
        Vector2 game_obj_sp = (Vector2)transform.position - (new Vector2(0.063f, 0));
        sprite.transform.position = game_obj_sp;
        if(isDashing)
        {
            // Translate moves along the object's own axes; dashing and walking differ only in
            // speed, and dashcool does not tick during a dash.
            transform.Translate(direction * dashSpeed * Time.deltaTime);
        }
        else
        {
            transform.Translate(direction * speed * Time.deltaTime);
            dashcool -= Time.deltaTime;
        }

        //GunFire cooldown
        if (firing && firingcooldown < 0)
        {
            bullet_sound.Play();
            bulletfire();
            // bulletfire has just set firecd for the mode it fired, so the wait after each shot
            // matches that shot's mode; in bouncing mode 0.1 seconds gives up to ten shots a
            // second.
            firingcooldown = firecd;
        }
        firingcooldown -= Time.deltaTime;
    }

    public  int GetPlayerIndex()
    {
        return playerIndex;
    }
    //Functions for input events
    public void Move(Vector2 context)
    {
        direction = context;
    }

    /// <summary>
    /// LookRotation with forward as the view axis turns the sprite so its up axis points along the
    /// input; zero input is ignored so the last facing stays.
    /// </summary>
    public void Rotateindirection(Vector2 context)
    {
        if(context != Vector2.zero)
        {
            Quaternion targetRot = Quaternion.LookRotation(Vector3.forward, context);
            sprite.transform.rotation = targetRot;
        }
    }

    /// <summary>
    /// Because dashcool is set when the dash starts but frozen while dashing, the real gap between
    /// dashes is dashDuration plus dashcooldown, for example 0.2 plus 1 gives 1.2 seconds.
    /// </summary>
    public void LetDash()
    {
        if(dashcool > 0)
        {
            return;
        }

        StartCoroutine(Dash());
    }

    public IEnumerator Dash()
    {

            dashcool = dashcooldown;
            dash_sound.Play();
            isDashing = true;
            yield return new WaitForSeconds(dashDuration);
            isDashing = false;
        
    }
    public void Attack(bool attack)
    {
        // attackdr is the lockout after a swing; Update lowers it every frame.
        if(attackdr > 0)
        {
            return;
        }

        // No melee starts while circleSword is active; circleSword mode uses its own object, and
        // every other mode uses sword, only when sword is not already out.
        if (attack && !circleSword.activeSelf) {
            if(curmeleestate == MeleeAttack.circleSword)
            {
                circleSword.SetActive(true);
                circleSword.transform.position = sprite.transform.position;
                circleSword.transform.rotation = sprite.transform.rotation;
                circleSword.GetComponent<circleSword>().duration = duration_circleSword;
                attackdr = attackduration;
            }
            else if(attack && !sword.activeSelf)
            {
                sword.SetActive(true);
                sword_sound.Play();
                sword.transform.position = sprite.transform.position;
                sword.transform.rotation = sprite.transform.rotation;
                // The sword carries a circleSword component too, and its duration is set the same
                // way as the circle sword's.
                sword.GetComponent<circleSword>().duration = duration_Sword;
                attackdr = attackduration;
                if(curmeleestate == MeleeAttack.moonveil)
                {
                    // moonveil also spawns a projectile veilspawndisp ahead along the sprite's up
                    // axis, turned 90 degrees about z, and pushes it forward with a single
                    // impulse.
                    Vector2 spawnPosition = sprite.transform.position + (sprite.transform.up * veilspawndisp);
                    GameObject moonveil_veil = Instantiate(moonveil_veilPrefab, spawnPosition, sprite.transform.rotation * Quaternion.Euler(0f, 0f, 90f));
                    Rigidbody2D rb_bullet = moonveil_veil.GetComponent<Rigidbody2D>();
                    rb_bullet.AddForce(sprite.transform.up * veilspeed, ForceMode2D.Impulse);
                }
            }
        }
    }

    public void deactivateSword()
    {
        sword.SetActive(false);
    }

    public void OnFire(bool fire)
    {
        // Only the held state is stored; Update does the shooting and pacing.
        firing = fire;
    }

    private void bulletfire()
    {
        // Each mode spawns its prefab at the sprite, sends it along the sprite's up axis at that
        // mode's speed and sets firecd to that mode's interval.
        if (curfirestate == FireState.singleBullet)
        {
            GameObject bullet = Instantiate(bulletprefab, sprite.transform.position, sprite.transform.rotation);

            Rigidbody2D rb_bullet = bullet.GetComponent<Rigidbody2D>();
            rb_bullet.linearVelocity = sprite.transform.up * bulletSpeed;
            firecd = start_firecd;
        }else if(curfirestate == FireState.wallBouncingBullet)
        {
            GameObject bullet = Instantiate(bulletBouncingPrefab, sprite.transform.position, sprite.transform.rotation);

            Rigidbody2D rb_bullet = bullet.GetComponent<Rigidbody2D>();
            rb_bullet.linearVelocity = sprite.transform.up * bulletBouncingSpeed;
            firecd = bouncing_firecd;
        }else if (curfirestate == FireState.blastingBullet)
        {
            GameObject bullet = Instantiate(bulletPiercingPrefab, sprite.transform.position, sprite.transform.rotation);

            Rigidbody2D rb_bullet = bullet.GetComponent<Rigidbody2D>();
            rb_bullet.linearVelocity = sprite.transform.up * bulletPiercingSpeed;
            firecd = piercing_firecd;
        }
    }

    public void AltFire(bool attack)
    {
        // The cooldown restarts on any accepted press, and both alt-fire objects spawn one unit
        // ahead of the sprite and get a single impulse.
        if (attack && altFirecd_t < 0) {

            altFirecd_t = altFirecd;
            if (altfirestate == altFireBullet.bomb)
            {
                Vector2 spawnPosition = sprite.transform.position + sprite.transform.up;
                GameObject bomb = Instantiate(bombprefab, spawnPosition, sprite.transform.rotation);
                Rigidbody2D rb_bullet = bomb.GetComponent<Rigidbody2D>();
                rb_bullet.AddForce(sprite.transform.up * bombspeed, ForceMode2D.Impulse);

            }else if(altfirestate == altFireBullet.frisbee)
            {
                Vector2 spawnPosition = sprite.transform.position + sprite.transform.up;
                GameObject frisbee = Instantiate(frisbeeprefab, spawnPosition, sprite.transform.rotation);
                Rigidbody2D rb_bullet = frisbee.GetComponent<Rigidbody2D>();
                // The frisbee is given this player's object as its player.
                frisbee.GetComponent<global::frisbee>().player = this.gameObject;
                rb_bullet.AddForce(sprite.transform.up * frisbeespeed, ForceMode2D.Impulse);
            }

        }
    }

    public enum MeleeAttack
    {
        basicSword,
        moonveil,
        circleSword
    }

    public enum altFireBullet
    {
        bomb,
        frisbee
    }
    public enum FireState
    {
        singleBullet,
        wallBouncingBullet,
        blastingBullet
    }
}
