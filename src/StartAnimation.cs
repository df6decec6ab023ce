/*
 * Plays the title-screen ball: it spins it in place and refills it with a random layout every two
 * seconds, eases it toward the origin once goCenter is set, and reports readiness to GameManager
 * once it is within 0.6 of the center on y. Clearing ReFill makes the next refill tick start the
 * game.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class StartAnimation : MonoBehaviour
{
    public bool atCenter = false;
    public bool goCenter = false;

    private bool sendedReady = false;

    public float speed = 300f;

    public bool Rotate = true;
    public bool ReFill = true;


    private void Start()
    {
        // Started by name so the 2-second interval is passed as the coroutine's argument.
        StartCoroutine("reFill", 2f);
    }

    private void FixedUpdate()
    {
        if (Rotate)
        {
            transform.RotateAround(transform.position, Vector3.back, speed * 3 * Time.deltaTime);
        }

        if (goCenter)
        {
            // Only y is tested; within 0.03 the position snaps to the origin and the easing stops.
            if (Mathf.Abs(transform.position.y) <= 0.03f)
            {
                atCenter = true;
                goCenter = false;
                transform.position = Vector3.zero;
            }
        }

        if (!sendedReady)
        {
            if (Mathf.Abs(transform.position.y) <= 0.6f)
            {
                sendedReady = true;
                GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().ReadyToStart();
            }
        }

        if (goCenter)
        {
            // Lerp by deltaTime moves a fixed fraction of the remaining distance each step, so the
            // ball slows as it nears the center.
            transform.position = Vector3.Lerp(transform.position, Vector3.zero, Time.deltaTime);
        }
    }

    private IEnumerator reFill(float waitTime)
    {
        while (true)
        {
            // The refill happens before the ReFill check, so the last pass still changes the
            // layout before StartGame.
            GetComponent<Ball>().ReFill((Ball.BallType) Random.Range(0, 3));

            if (!ReFill)
            {
                GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().StartGame();
                break;
            }

            yield return new WaitForSeconds(waitTime);
        }
    }
}
