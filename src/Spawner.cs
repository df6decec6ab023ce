/*
 * Generates and plays the waves of a level: StartLevel copies the ball's colors into the static
 * Colors array, builds a list of random Wawe objects, then runs them one after another in a
 * coroutine. Each wave instantiates small-ball prefabs at the four SpawnAreas, either parented to
 * the area or loose at its current position. GameManager.levelStatus is set to WaweStarted at the
 * start and WaweDone after the last wave, and the final element is flagged so its arrival can end
 * the level. SetColors must run before CreateLevel because Wawe construction reads Colors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject Manager;
    public static Color32[] Colors;

    public GameObject prefab_smallBall;
    public Ball activeBall;
    public bool Active = false;
    public GameManager gameManager;

    private IEnumerator coroutineOne;
    private IEnumerator coroutineTwo;

    /// <summary>
    /// Filled from the first four children in Start; GameManager moves them each level.
    /// </summary>
    public GameObject[] SpawnAreas = new GameObject[4];

    public float RotatinFactor = 3f;

    public List<Wawe> Wawes = new List<Wawe>();


    private void Start()
    {
        gameManager = Manager.GetComponent<GameManager>();
        SetAreas();
    }

    private void Update()
    {
    }

    private void SetAreas()
    {
        SpawnAreas[0] = transform.GetChild(0).gameObject;
        SpawnAreas[1] = transform.GetChild(1).gameObject;
        SpawnAreas[2] = transform.GetChild(2).gameObject;
        SpawnAreas[3] = transform.GetChild(3).gameObject;
    }

    private void SetColors()
    {
        // Reads selectedColorsIds by index, so it must run after the ball refill. Half keeps fill
        // order; T and Quart swap the second and third filled colors into indices 2 and 1. Unused
        // slots stay default.
        Colors = new Color32[4];

        activeBall = GameObject.FindGameObjectWithTag("Player").GetComponent<Ball>();

        if (Ball.Type == Ball.BallType.Half)
        {
            Colors[0] = Ball.colorPalette[activeBall.selectedColorsIds[0]];
            Colors[1] = Ball.colorPalette[activeBall.selectedColorsIds[1]];
        }
        else if (Ball.Type == Ball.BallType.T)
        {
            Colors[0] = Ball.colorPalette[activeBall.selectedColorsIds[0]];
            Colors[1] = Ball.colorPalette[activeBall.selectedColorsIds[2]];
            Colors[2] = Ball.colorPalette[activeBall.selectedColorsIds[1]];
        }
        else
        {
            Colors[0] = Ball.colorPalette[activeBall.selectedColorsIds[0]];
            Colors[2] = Ball.colorPalette[activeBall.selectedColorsIds[1]];
            Colors[1] = Ball.colorPalette[activeBall.selectedColorsIds[2]];
            Colors[3] = Ball.colorPalette[activeBall.selectedColorsIds[3]];
        }
    }
    
    ////// SPAWN POINTS > ///////

    public void StartLevel(int WaweCount, int MaxRepeat)
    {
        SetColors();
        CreateLevel(WaweCount, MaxRepeat);
        // Stopping first keeps a previous level's spawning from running alongside the new one.
        StopAllCoroutines();
        coroutineOne = StartSpawn();
        StartCoroutine(coroutineOne);
    }

    private IEnumerator StartSpawn()
    {
        gameManager.levelStatus = LevelStatus.WaweStarted;

        int lastWaweIndex = Wawes.Count - 1;
        for (int i = 0; i < Wawes.Count; i++)
        {
            // Yielding on the started coroutine waits until the whole wave finishes before the
            // between-wave delay.
            coroutineTwo = StartWawe(Wawes[i], lastWaweIndex == i);
            yield return StartCoroutine(coroutineTwo);
            yield return new WaitForSeconds(Wawes[i].WaitWhenFinished);
        }

        // Set only after the last wave's trailing wait has passed.
        gameManager.levelStatus = LevelStatus.WaweDone;
    }

    private void CreateLevel(int WaweCount, int MaxRepeat)
    {
        Wawes.Clear();
        for (int i = 0; i < WaweCount; i++)
        {
            // The type index spans every SpawnType name; the repeat count is in [0, MaxRepeat),
            // and Random.Range(0, 0) returns 0, so levels 1 and 2 have no repeats.
            Wawes.Add(new Wawe(this, (SpawnType) Random.Range(0, System.Enum.GetNames(typeof(SpawnType)).Length),
                Random.Range(0, MaxRepeat)));
        }
    }

    private IEnumerator StartWawe(Wawe wawe, bool last)
    {
        // The <= runs the element list RepeatCount + 1 times; a count of 2 spawns it three times.
        for (int repeat = 0; repeat <= wawe.RepeatCount; repeat++)
        {
            // True only on the final repeat of the final wave, so exactly one element per level
            // gets the flag.
            bool lastWawe = repeat == wawe.RepeatCount && last;

            int lastElementIndex = wawe.WaweElements.Count - 1;
            for (int elID = 0; elID < wawe.WaweElements.Count; elID++)
            {
                //SPAWN ON PARENT OR EMPTY SPACE
                if (wawe.WaweElements[elID].inParent)
                {
                    // Parented under the area with its local pose kept; the else branch instead
                    // places it unparented at the area's world position.
                    GameObject obj = Instantiate(prefab_smallBall, SpawnAreas[wawe.WaweElements[elID].Pos].transform,
                        false);

                    obj.GetComponent<SpriteRenderer>().color = wawe.WaweElements[elID].Color;

                    if (lastWawe && elID == lastElementIndex)
                    {
                        obj.GetComponent<Element>().LastOfLevel = true;
                    }
                }
                else
                {
                    Vector3 pos = new Vector3(SpawnAreas[wawe.WaweElements[elID].Pos].transform.position.x,
                        SpawnAreas[wawe.WaweElements[elID].Pos].transform.position.y, 0);
                    GameObject obj = Instantiate(prefab_smallBall, pos, Quaternion.identity);
                    obj.GetComponent<SpriteRenderer>().color = wawe.WaweElements[elID].Color;
                    if (lastWawe && elID == lastElementIndex)
                    {
                        obj.GetComponent<Element>().LastOfLevel = true;
                    }
                }

                //SPECIAL WAITING SYSTEM
                if (wawe.WaweElements[elID].WaitType)
                {
                    // Elements with no wait are created in the same frame as the next one.
                    yield return new WaitForSeconds(wawe.WaweElements[elID].WaitTime);
                }
            }

            // No repeat wait after the final pass; the wave's WaitWhenFinished covers that gap.
            if (repeat < wawe.RepeatCount)
            {
                yield return new WaitForSeconds(wawe.RepeatWaitTime);
            }
        }
    }

    public void STOPSPAWNING()
    {
        // Stopping the outer coroutine alone would not stop a wave it has already started, so both
        // are stopped.
        StopCoroutine(coroutineOne);
        StopCoroutine(coroutineTwo);
    }
}
