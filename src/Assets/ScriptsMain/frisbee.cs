using Unity.Mathematics;
using UnityEngine;

public class frisbee : MonoBehaviour
{
    public float travelDist = 3;
    public float waitTime = 3.5f;
    public GameObject player;
    public float speed = 1.5f;
    public int curState = - 1;
    [SerializeField]
    private float error = 2f;

    private Vector3 finalPosition;
    private Rigidbody2D rb;

    void Awake()
    {
        // intialize just pushes the frisbee forward away from the player
        rb = GetComponent<Rigidbody2D>();
        // finalPosition uses travelDist before the countdown below starts changing it.
        finalPosition = transform.up * travelDist;
    }

    void Update()
    {
        // travelDist acts as a timer in seconds. With 3 and error 2, the push phase lasts about
        // one second.
        travelDist -= Time.deltaTime;
        // state -1 'pushes' for 3 secs, state 0 waits for sometime in place, state 1 pulls towards player, 
        if (curState==-1)
        {
            // Gives another forward impulse whenever the squared speed falls under error.
            if (Vector2.SqrMagnitude(rb.linearVelocity) < error)
            {
                rb.AddForce(transform.up, ForceMode2D.Impulse);
            }
            if (travelDist<error){
                curState = 0;
                rb.linearVelocity = Vector2.zero;
            }
        }
        else if (curState==0)
        {
            // taking this variable to keep the value for waitTime for reuse
            if (waitTime < 0){
                curState = 1;
            }
            else
            {
                waitTime -= Time.deltaTime;
            }
        }
        else if (curState == 1)
        {
            if (math.abs(Vector3.Magnitude(transform.position - player.transform.position)) < error)
            {
                Destroy(this.gameObject);
                return;
            }
            // Lerp covers a fixed share of the gap each frame: speed 1.5 at 60 fps is 2.5%. It
            // gets slower as it closes in and ends within error units of the player.
            transform.position = Vector3.Lerp(transform.position, player.transform.position, speed * Time.deltaTime);
        }
    }
}
