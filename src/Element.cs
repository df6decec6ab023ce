/*
 * A small colored ball that, each physics step, has its velocity pointed at the world origin at
 * the speed read from GameManager.ElementSpeed when it started. If it touches a player part of a
 * different color the level fails; on a match it adds a point, reports the level end if flagged,
 * and destroys itself.
 */
using UnityEngine;

public class Element : MonoBehaviour
{
    public GameObject Player;
    private Vector2 direction;
    public GameManager manager;

    private AudioSource popS;

    public bool LastOfLevel;

    /// <summary>
    /// Static, so setting it pauses the homing of every element at once.
    /// </summary>
    public static bool dontGo = false;


    private float Speed;

    private void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        manager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        popS = Player.GetComponent<AudioSource>();

        //VELOCITY SET
        direction = (Vector3.zero - transform.position).normalized;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        //SIZE SET
        transform.localScale = new Vector3(manager.smallBall_Scale, manager.smallBall_Scale);

        // Read once here, so a later change to ElementSpeed only affects elements created
        // afterward.
        Speed = GameManager.ElementSpeed;
    }

    private void FixedUpdate()
    {
        if (dontGo)
        {
            return;
        }

        direction = (Vector3.zero - transform.position).normalized;
        GetComponent<Rigidbody2D>().velocity = new Vector2(direction.x * Speed, direction.y * Speed);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Ball_Part")
        {
            // The comparison is exact, so the element's color must come from the same palette
            // entry as the part's.
            if (collision.GetComponent<SpriteRenderer>().color != GetComponent<SpriteRenderer>().color)
            {
                manager.Failed();
                return;
            }

            if (GameManager.SOUNDS)
            {
                popS.Play();
            }

            manager.POINT++;

            // Only the final element of the last wave carries this flag.
            if (LastOfLevel)
            {
                manager.LastElementDone();
            }

            Destroy(transform.gameObject);
        }
    }
}
