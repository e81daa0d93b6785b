using UnityEngine;


/// <summary>
/// While outside the walls it walks straight to the world origin. Once inside, it chases
/// cur_player. Weapon triggers take away health, start a stun timer and set a push target that
/// damageReflex moves toward.
/// </summary>
public class EnemyScript : MonoBehaviour
{
    public float speed = 3f;
    public int en_health = 100;

    //damage values from weapons these are used through collision check
    public  int player_bullet_damage = 60;
    public int player_sword_damage = 50;
    public int bomb_damage = 150;
    public int bullet_blastdmg = 100;
    public int veil_dmg = 35;

    [SerializeField]
    private GameObject score_GameObject;

    //for handling outside the walls
    public bool whileOutsideWalls = true;

    public GameObject player1;
    public GameObject player2;
    public GameObject cur_player;

    public float distance1;
    public float distance2;

    private bool whileInveil;

    //stun
    [SerializeField]
    private float stunduration = 0.2f;
    private float stuncd;
    private Vector2 reflexVector = Vector2.zero;
    
    // for basic, which one is nearest so chase that one
    [SerializeField]
    private bool isBasic;

    //for frisbee
    public bool isInsideFrisbee;
    public int frisbee_damage = 100;
    public float dmgcd_t = -1;
    public float dmgcd = 0.5f;

    //for random ability dropping
    public bool willDropAbility;
    public GameObject ability_provider_prefab;

    //getting the max score changed, the worth of the enemy
    private scorecounter score_text;
    [SerializeField]
    private int worthscore;

    //initialization happen separately before OnTriggerEnter2D() is active 
    private void Start()
    {
        // Needs objects tagged score, player1 and player2 in the scene. FindGameObjectWithTag
        // gives null when nothing has the tag.
        score_GameObject = GameObject.FindGameObjectWithTag("score");
        score_text = score_GameObject.GetComponent<scorecounter>();

        player1 = GameObject.FindGameObjectWithTag("player1");
        player2 = GameObject.FindGameObjectWithTag("player2");
    }

    void Update()
    {
        if (whileOutsideWalls)
        {
            // The return also skips the health check below, so an enemy outside the walls isn't
            // removed here even at zero health.
            transform.position = Vector2.MoveTowards(transform.position, Vector2.zero, speed*Time.deltaTime);
            return;
        }
        else
        {
            // damaging again and again
            dmgcd_t -= Time.deltaTime;
            //specifically for the frisbee
            if (isInsideFrisbee)
            {
                damageReflex(reflexVector);
                if (dmgcd_t < 0)
                {
                    // With dmgcd 0.5 and frisbee_damage 100, an enemy inside the frisbee loses 100
                    // health every half second, and each tick refreshes the stun.
                    dmgcd_t = dmgcd;
                    en_health -= frisbee_damage;
                    stuncd = stunduration;
                }
            }
            //for stunning from all other types
            else if (stuncd > 0)
            {
                damageReflex(reflexVector);
            }
            else if (stuncd < 0)
            {
                // if not outside the walls, move towards the player
                transform.position = Vector2.MoveTowards(transform.position, cur_player.transform.position, speed * Time.deltaTime);
                reflexVector = Vector2.zero;
            }
            stuncd -= Time.deltaTime;
            //current player is chasing the nearest one, specific to base enemy
            if (isBasic)
            {
                distance1 = Vector2.Distance(transform.position, player1.transform.position);
                distance2 = Vector2.Distance(transform.position, player2.transform.position);
                if (distance1 < distance2)
                {
                    cur_player = player1;
                }
                else
                {
                    cur_player = player2;
                }
                Vector2 direction = cur_player.transform.position - transform.position;
                direction.Normalize();
            }
        }
        // basic enemy is destroyed when it's health gets less than 0
        if (en_health <= 0)
        {
            // Anything tagged bomber has to carry ExplodingEnemy, because its destroy runs before
            // the object is removed.
            if (this.gameObject.tag=="bomber")
            {
                this.gameObject.GetComponent<ExplodingEnemy>().destroy();
            }
            Destroy(this.gameObject);
        }
    }

    //the criteria for changes in health for each mechanic
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "walls"){
            whileOutsideWalls = true;
        }
        else if (collision.gameObject.CompareTag("player_bullet"))
        {
            en_health -= player_bullet_damage;
            stuncd = stunduration;
            // The push target is the hit point mirrored through the enemy, 2*enemy - hit. A hit at
            // (0,0) on an enemy at (1,0) gives (2,0).
            reflexVector = collision.transform.position + 2*(transform.position - collision.transform.position);
        }
        else if (collision.gameObject.CompareTag("player_sword"))
        {
            en_health -= player_sword_damage;
            stuncd = stunduration;
            reflexVector = collision.transform.position + 2 * (transform.position - collision.transform.position);
        }
        else if (collision.gameObject.CompareTag("bomb_body"))
        {
            /// neither bomb_body does hit nor is reached but blasting radius , I therefore added a blasting radius tag
        }
        else if (collision.gameObject.CompareTag("bomb"))
        {
            en_health -= bomb_damage;
            stuncd = stunduration*1.5f;
            // This is doubled about the world origin, not about the bomb. A bomb at (0,0) and an
            // enemy at (1,0) give (4,0).
            reflexVector = 2 * (collision.transform.position + 2 * (transform.position - collision.transform.position));
        }
        else if (collision.gameObject.CompareTag("frisbee"))
        {
            isInsideFrisbee = true;
            // The target is the frisbee's position on entry, so the enemy is dragged toward it,
            // not pushed away.
            reflexVector = collision.transform.position;
        }
        else if (collision.gameObject.tag == "bulletblast")
        {
            en_health -= bullet_blastdmg;
            stuncd = stunduration;
            reflexVector = collision.transform.position + 2 * (transform.position - collision.transform.position);
        }
        else if (collision.gameObject.tag == "veil")
        {
            // to follow from veil's back
            whileInveil = true;
            en_health -= veil_dmg;
            stuncd = stunduration;
            // The push target is one unit ahead of the enemy along the veil's direction of travel.
            // The veil collider needs a Rigidbody2D.
            reflexVector = transform.position + new Vector3(collision.GetComponent<Rigidbody2D>().linearVelocityX, collision.GetComponent<Rigidbody2D>().linearVelocityY, 0).normalized;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        //outside the frisbee hitbox just set boolean to false
        if (collision.tag=="frisbee")
        {
            isInsideFrisbee = false;
        }
        else if (collision.tag == "walls")
        {
            whileOutsideWalls = false;
        }
    }
    /// <summary>
    /// Runs on every destruction of this object, scene unload included, and each one adds
    /// worthscore and may drop an ability.
    /// </summary>
    private void OnDestroy()
    {
        //the score affecting dynamically from each other 
        score_text.scorecount += worthscore;
        score_text.change();

        //randomly dropping ability with closure for weapon switches
        if (willDropAbility && ability_provider_prefab)
        {
            abilityProvider ability = Instantiate(ability_provider_prefab, transform.position, Quaternion.identity).GetComponent<abilityProvider>();
            // Up to 0.3 gives primary fire, 0.3 to 0.6 gives melee, and above 0.6 gives alt fire.
            float temprand = Random.Range(0f, 1f);
            if (temprand <= 0.3f)
            {
                ability.changealtfire = false;
                ability.forMelee = false;
            }
            else if (temprand > 0.3f && temprand <= 0.6f)
            {
                ability.changealtfire = false;
                ability.forMelee = true;
            }
            else
            {
                ability.changealtfire = true;
                ability.forMelee = false;
            }
            // Set after the flags so that abilityProvider.Update shows the matching indicator
            // once.
            ability.updates = true;
            ability.set(Random.value);  //this changes the local specific ability of the random type changed above.
        }
    }

    //basically pushing in that direction for a specific time
    private void damageReflex(Vector2 direction)
    {
        // The push runs at five times walk speed, so speed 3 moves 15 units per second toward the
        // target and stops on it.
        float pushspeed = 5*speed;
        transform.position = Vector2.MoveTowards(transform.position, direction, pushspeed*Time.deltaTime);
    }


}
