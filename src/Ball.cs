/*
 * Builds the player's ball out of two, three or four colored sprite parts, each parented under one
 * of the ball's first six child transforms and given its own palette color. ReFill clears the old
 * parts and color ids before filling again, so selectedColorsIds stays in the same order as
 * instantiatedParts. TransformIt shrinks the ball, refills it, grows it back and then tells the
 * GameManager to start the level. The static Type field records the latest fill and is read by the
 * spawning code to decide how many colors a wave uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public GameObject HalfPart;
    public GameObject QuarterPart;
    public List<int> selectedColorsIds = new List<int>();
    public List<GameObject> instantiatedParts = new List<GameObject>();

    /// <summary>
    /// Shared by every Ball instance; FillBall overwrites it, so it reflects whichever ball filled
    /// last.
    /// </summary>
    public static BallType Type = BallType.Half;

    //PALETTE
    public static Color32[] colorPalette = new Color32[]
    {
        new Color32(0, 31, 63, 255), new Color32(255, 133, 27, 255),
        new Color32(240, 18, 190, 255), new Color32(46, 204, 64, 255), new Color32(255, 220, 0, 255)
    };


    /// <summary>
    /// Each value is the child index under the ball's transform where that part is parented, so the
    /// hierarchy's child order must match these six slots.
    /// </summary>
    private enum BallPartPositions : byte
    {
        HalfLeft = 0,
        HalfRight = 1,

        QLT = 2,
        QLB = 3,
        QRT = 4,
        QRB = 5,
    }

    public enum BallType : byte
    {
        /// <summary>
        /// Half has two parts, T has three, Quart has four; the byte value plus two is the part
        /// count, which RandomlySpawn relies on.
        /// </summary>
        Half = 0, T, Quart
    }

    private void FillBall(BallType ballType)
    {
        Type = ballType;

        // Fill order sets the order of selectedColorsIds, which Spawner.SetColors reads by index,
        // so reordering these calls changes which color goes to which spawn slot.
        if (ballType == BallType.Half)
        {
            FillHalf(BallPartPositions.HalfLeft);
            FillHalf(BallPartPositions.HalfRight);
        }
        else if (ballType == BallType.T)
        {
            FillQuarter(BallPartPositions.QLT);
            FillQuarter(BallPartPositions.QLB);
            FillHalf(BallPartPositions.HalfRight);
        }
        else
        {
            FillQuarter(BallPartPositions.QLT);
            FillQuarter(BallPartPositions.QLB);
            FillQuarter(BallPartPositions.QRT);
            FillQuarter(BallPartPositions.QRB);
        }
    }

    private void FillHalf(BallPartPositions position)
    {
        var color = SelectColor();

        // Passing false keeps the prefab's local position, rotation and scale relative to the slot
        // rather than its world placement.
        GameObject part =
            Instantiate(HalfPart, transform.GetChild((byte) position).transform, false);
        part.GetComponent<SpriteRenderer>().color = color;

        instantiatedParts.Add(part);
    }

    private void FillQuarter(BallPartPositions position)
    {
        var color = SelectColor();

        GameObject part =
            Instantiate(QuarterPart, transform.GetChild((byte) position).transform, false);
        part.GetComponent<SpriteRenderer>().color = color;

        instantiatedParts.Add(part);
    }

    //RETURNS COLOR
    private Color32 SelectColor()
    {
        // Recursing on a used id keeps every part's color distinct; it ends because at most four
        // ids are taken from a five-color palette.
        int id = Random.Range(0, colorPalette.Length);

        if (!selectedColorsIds.Contains(id))
        {
            selectedColorsIds.Add(id);
            return colorPalette[id];
        }

        return SelectColor();
    }

    public void ReFill(BallType type)
    {
        ClearBall();
        FillBall(type);
    }


    /// <summary>
    /// Clearing the ids lets the next fill reuse any palette color.
    /// </summary>
    private void ClearBall()
    {
        selectedColorsIds.Clear();

        foreach (var obj in instantiatedParts)
        {
            Destroy(obj);
        }

        instantiatedParts.Clear();
    }

    /// <summary>
    /// Returns at once; the shrink, refill and regrow happen over later frames.
    /// </summary>
    public void TransformIt(BallType type)
    {
        StartCoroutine(BeSmall(type));
    }


    private IEnumerator BeSmall(BallType type)
    {
        // Shrinks 0.03 every 0.01 s: from a scale of 1 it takes 17 steps to drop below 0.5 (1 -
        // 17*0.03 = 0.49).
        Vector3 diff = new Vector3(0.03f, 0.03f);

        while (transform.localScale.y >= 0.5f)
        {
            transform.localScale -= diff;
            yield return new WaitForSeconds(0.01f);
        }

        ReFill(type);
        StartCoroutine(BeBig());
    }

    private IEnumerator BeBig()
    {
        Vector3 diff = new Vector3(0.03f, 0.03f);

        // Grows until above 0.95, then snaps to exactly 1, replacing any scale SetPlayerScale set;
        // StartLevel then reapplies the player scale.
        while (transform.localScale.y <= 0.95f)
        {
            transform.localScale += diff;
            yield return new WaitForSeconds(0.01f);
        }

        transform.localScale = Vector3.one;

        GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().StartLevel();
    }


    public void ExplodeIt()
    {
        foreach (var obj in instantiatedParts)
        {
            // dir is the position minus its negation, twice the part's world position, so parts
            // fly away from the origin. For a part at (1,0), dir is (2,0), sped is 1 - 2/45 ≈
            // 0.956 and the force is about 124 along +x; at a dir length of 45 or more the force
            // is zero.
            Vector3 dir = obj.transform.position - obj.transform.position * -1;
            float sped = 1 - dir.magnitude / 45;

            if (sped <= 0)
            {
                sped = 0;
            }

            obj.GetComponent<Rigidbody2D>().AddForce(dir.normalized * 130 * sped);
        }
    }
}
