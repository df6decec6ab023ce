/*
 * Describes one wave as a list of WaweElement entries, each giving a spawn area index, a color
 * from Spawner.Colors, whether to parent under the area, and a delay after it. The constructor
 * copies repeat and wait timings from GameManager's static values and fills the list by type. The
 * part count comes from the static Ball.Type, so Spawner.Colors must already match the current
 * ball.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wawe
{
    public SpawnType Type;
    public float WaitWhenFinished;
    public int RepeatCount;
    public float RepeatWaitTime;
    public List<WaweElement> WaweElements = new List<WaweElement>();


    public Wawe(Spawner spawner, SpawnType type, int repeatCount)
    {
        Type = type;
        RepeatCount = repeatCount;
        RepeatWaitTime = GameManager.RepeatingWaweWaiting;
        WaitWhenFinished = GameManager.NextWaweWaiting;
        CreateWawe();
    }


    private void CreateWawe()
    {
        if (Type == SpawnType.Same)
        {
            SameSpawn();
        }
        else if (Type == SpawnType.Increased)
        {
            IncreasedSpawn();
        }
        else if (Type == SpawnType.Randomly)
        {
            RandomlySpawn();
        }
    }

    public void SameSpawn(bool inSpawner = true)
    {
        // All elements of a same-type wave share one parent choice and have zero wait, so they
        // appear together.
        inSpawner = Random.Range(0, 2) == 1;

        if (Ball.Type == Ball.BallType.Half)
        {
            // pos 0 pairs with area 3 and pos 1 with area 2, so the two colors come from
            // diagonally opposite corners.
            int pos = Random.Range(0, 2);

            WaweElements.Add(new WaweElement(pos, Spawner.Colors[0], inSpawner, 0));
            WaweElements.Add(new WaweElement(pos == 0 ? 3 : 2, Spawner.Colors[1], inSpawner, 0));
        }
        else if (Ball.Type == Ball.BallType.T)
        {
            // Area i gets Colors[i], one element per corner slot.
            for (int i = 0; i < 3; i++)
            {
                WaweElements.Add(new WaweElement(i, Spawner.Colors[i], inSpawner, 0));
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                WaweElements.Add(new WaweElement(i, Spawner.Colors[i], inSpawner, 0));
            }
        }
    }

    public void IncreasedSpawn()
    {
        // Every element uses one area from 0 to 2 (the upper bound is exclusive), spawns
        // unparented and waits between spawns, forming a single-file stream.
        int pos = Random.Range(0, 3);
        if (Ball.Type == Ball.BallType.Half)
        {
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[0], false, GameManager.IncreasedElementsWaiting));
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[1], false, GameManager.IncreasedElementsWaiting));
        }
        else if (Ball.Type == Ball.BallType.T)
        {
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[0], false, GameManager.IncreasedElementsWaiting));
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[1], false, GameManager.IncreasedElementsWaiting));
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[2], false, GameManager.IncreasedElementsWaiting));
        }
        else
        {
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[0], false, GameManager.IncreasedElementsWaiting));
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[1], false, GameManager.IncreasedElementsWaiting));
            // Quart streams its colors in the order 0, 1, 3, 2.
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[3], false, GameManager.IncreasedElementsWaiting));
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[2], false, GameManager.IncreasedElementsWaiting));
        }
    }

    public void RandomlySpawn(int total = 0)
    {
        if (total <= 0)
        {
            // Part count is the type's byte value plus two, so Quart (2) gives four elements, one
            // per Colors entry.
            total = (byte) Ball.Type + 2;
        }

        for (int i = 0; i < total; i++)
        {
            // Each element picks its own area 0 to 2 and parent flag, and waits 1.5 times the
            // increased spacing, 0.75*1.5 = 1.125 s with the initial value.
            int pos = Random.Range(0, 3);
            WaweElements.Add(new WaweElement(pos, Spawner.Colors[i], Random.Range(0, 2) == 1,
                GameManager.IncreasedElementsWaiting * 1.5f));
        }
    }
}


public class WaweElement
{
    public bool WaitType;
    public float WaitTime;
    public Color32 Color;
    public int Pos;
    public bool inParent;

    public WaweElement(int pos, Color32 color, bool inParent, float waitTime)
    {
        Pos = pos;
        Color = color;
        this.inParent = inParent;
        WaitTime = waitTime;
        // A positive wait makes the spawner pause after this element; zero or less means no pause.
        WaitType = waitTime > 0;
    }
}
