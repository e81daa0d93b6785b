using UnityEngine;
using UnityEngine.SceneManagement;



/// <summary>
/// Copies the hp slider into pl_health every frame. A hit lowers it and writes it back to the
/// slider. At zero the score is stored and scene 2 loads.
/// </summary>
public class Health : MonoBehaviour
{
    //health 100 initially and updates to end the game in 2v2 -> player ends and in 1v1 bot ends
    [SerializeField]
    public float pl_health=100;
    private float cooldown=1;
    private float cd = 1;
    [SerializeField]
    public string playerperfsint;
    public AudioSource hurt_sound;
    public hpbarcontroller barcontroller;

    // for collecting the score to carry to the leaderboard section
    private GameObject score_GameObject;
    private int score;
    private string playername;

    //for a tint of red colour on the screen when damaged
    [SerializeField]
    private GameObject hurtpaneltint;
    [SerializeField]
    private float hurt_time;

    private void Awake()
    {
        //resetting the stored values for a new round
        playername = PlayerPrefs.GetString("curPlayer");
        // Cleared on Awake so a new round doesn't start from the last round's stored values.
        PlayerPrefs.SetInt("end", 0);
        PlayerPrefs.SetInt("currentScore",0);
    }

    void Update()
    {
        // The slider is the source of truth, and pl_health is overwritten each frame. Changes from
        // anywhere else have to go through barcontroller.hpbar.
        pl_health = barcontroller.hpbar.value;
        cd -= Time.deltaTime;

        //go to game over
        if (pl_health <= 0)
        {
            score_GameObject = GameObject.FindGameObjectWithTag("score");
            score = score_GameObject.GetComponent<scorecounter>().scorecount;
            PlayerPrefs.SetInt("currentScore", score);
            // Deactivating stops another Update from running before the scene load takes over.
            gameObject.SetActive(false);
            SceneManager.LoadScene(2);
        }
    }

    //check for getting hit by enemies, fireballs and bomber blasts
    void OnTriggerEnter2D(Collider2D collision)
    {
        // All three hit types share one cooldown, so any hit blocks every hit for the next second.
        // Enemy and fireball hits are skipped on objects tagged player_sword, but bomber blasts
        // are not.
        if (cd < 0 && collision.tag == "enemy" && gameObject.tag!= "player_sword")
        {
            cd = cooldown;
            pl_health -= 10;
            hurt_sound.Play();
            //for the red screen of damge taken, updates the cooldown so more or less taken at a time
            hurtpaneltint.GetComponent<DamageFadePanel>().ShowDamageEffect();
            barcontroller.hpbar.value = pl_health;
        }
        if (cd < 0 && collision.tag == "fireball" && gameObject.tag != "player_sword")
        {
            cd = cooldown;
            pl_health -= 15;
            hurt_sound.Play();
            //for the red screen of damge taken, updates the cooldown so more or less taken at a time
            hurtpaneltint.GetComponent<DamageFadePanel>().ShowDamageEffect();
            barcontroller.hpbar.value = pl_health;
        }
        if (cd < 0 && collision.tag == "bomber_radius_enemy")
        {
            cd = cooldown;
            pl_health -= 20;
            hurt_sound.Play();
            //for the red screen of damge taken, updates the cooldown so more or less taken at a time
            hurtpaneltint.GetComponent<DamageFadePanel>().ShowDamageEffect();
            barcontroller.hpbar.value = pl_health;
        }
    }
}
