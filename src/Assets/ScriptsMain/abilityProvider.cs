/*
 * Acts as a pickup that hands an ability to a player's Movement on contact. set picks the concrete
 * ability from a random value according to the changealtfire and forMelee flags. Update shows the
 * matching indicator sprite once each time updates is raised. OnTriggerEnter2D writes the ability,
 * a change flag and the time value into Movement, then destroys the pickup.
 */
using UnityEngine;
using static Movement;
using static UnityEngine.GraphicsBuffer;

public class abilityProvider : MonoBehaviour
{
    [SerializeField]
    public Movement.altFireBullet altfireability;
    [SerializeField]
    public Movement.FireState fireability;
    [SerializeField]
    public Movement.MeleeAttack meleeAbility;

    [SerializeField]
    public bool changealtfire;
    [SerializeField]
    public bool forMelee;
    [SerializeField]
    private float time;

    [SerializeField]
    private GameObject frisbeesprite;
    [SerializeField]
    private GameObject player1sprite;
    [SerializeField]
    private GameObject player2sprite;

    [Header("Visual Indicators")]
    [SerializeField]
    private GameObject altFireSprite;
    [SerializeField]
    private GameObject meleeSprite;
    [SerializeField]
    private GameObject primaryFireSprite;

    public bool updates;
    private void Update()
    {
        //may be called in code from elsewhere
        if (updates)
        {
            // Clearing updates afterwards makes this a one-time refresh per request rather than
            // work every frame.
            altFireSprite.SetActive(changealtfire);
            meleeSprite.SetActive(forMelee);
            primaryFireSprite.SetActive(!changealtfire && !forMelee);
            updates = false;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {

        // Colliders without a Movement component are ignored and the pickup stays.
        if (!(collision.GetComponent<Movement>()))
        {
            return;
        }

        //sets either melee, altfire or firestate depending on which one it is for change
        if (changealtfire)
        {
            collision.GetComponent<Movement>().altfirestate = altfireability;
            collision.GetComponent<Movement>().altfirechange = changealtfire;
            collision.GetComponent<Movement>().altfirechangetime = time;
            Destroy(gameObject);
        }
        else if (forMelee && collision.tag == "player1")
        {
            collision.GetComponent<Movement>().curmeleestate = meleeAbility;
            collision.GetComponent<Movement>().meleechange = forMelee;
            collision.GetComponent<Movement>().meleechangetime = time;
            Destroy(gameObject);
        }
        else if (!forMelee && collision.tag == "player2")
        {
            collision.GetComponent<Movement>().curfirestate = fireability;
            collision.GetComponent<Movement>().firechange = true;
            collision.GetComponent<Movement>().firechangetime = time;
            Destroy(gameObject);
        }
    }

    //called when an enemy drops this, to pick the specific ability of the chosen type
    public void set(float rand)
    {
        if (forMelee)
        {
            // For example, rand 0.3 gives moonveil and 0.7 gives circleSword. For alt fire, rand
            // is ignored and frisbee is always chosen.
            meleeAbility = rand < 0.5 ? Movement.MeleeAttack.moonveil : Movement.MeleeAttack.circleSword;
        }
        else if (changealtfire)
        {
            altfireability = Movement.altFireBullet.frisbee;
        }
        else
        {
            fireability = rand < 0.5f ? Movement.FireState.wallBouncingBullet : Movement.FireState.blastingBullet;
        }
    }


}
