using UnityEngine;

public class circleSword : MonoBehaviour
{
    // a script wthat contnues to follow the player until deactivated and itself deactivates after some duration
    [SerializeField]
    public float duration;
    [SerializeField]
    private ParticleSystem effect;
    [SerializeField]
    private GameObject player;

    private bool alreadyplayed=false;
    private ParticleSystem effects;

    private void Awake()
    {
        // One effect instance is made here and reused on every activation, turned 90 degrees about
        // x.
        effects = Instantiate(effect, transform.position, transform.rotation*Quaternion.Euler(90,0,0));
    }

    private void Update()
    {
        // to work, deactivate it from where it is spawned
        if (gameObject.activeSelf)
        {
            gameObject.transform.position = player.transform.position;
            // alreadyplayed lets the effect play once per activation.
            if (!alreadyplayed)
            {
                effects.gameObject.transform.position = gameObject.transform.position;
                effects.gameObject.transform.rotation = gameObject.transform.rotation * Quaternion.Euler(90, 0, 0);
                effects.Play();
                alreadyplayed = true;
            }
            
            // duration isn't restored here. Whoever reactivates the sword has to reset it, or the
            // sword turns off on its first frame.
            if (duration < 0)
            {
                deactivateSelf();
                alreadyplayed = false;
            }
            duration -= Time.deltaTime;
        }
    }

    public void deactivateSelf()
    {
        //may be called from where it is spawned
        gameObject.SetActive(false);
    }
}
