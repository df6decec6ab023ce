/*
 * Squashes or restores a UI element vertically by increase.y per frame: Toggle shrinks it to zero
 * height when full, or grows it back when small, and clears doIt when done. Once
 * GameManager.isStarted is set it also shrinks every frame, regardless of doIt, snapping to height
 * 0.
 */
using UnityEngine;

public class TextScaler : MonoBehaviour
{
    public bool doIt = false;
    public bool small = false;

    public Vector3 to = new Vector3(1, 1, 1);
    public Vector3 increase = new Vector3(0, 0.049f);

    private RectTransform me;

    private void Start()
    {
        me = transform.GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (doIt)
        {
            Toggle();
        }

        if (GameManager.isStarted)
        {
            me.localScale -= increase;
            if (me.localScale.y <= 0.01f)
            {
                small = true;
                me.localScale = new Vector3(1, 0, 1);
                doIt = false;
            }
        }
    }

    void Toggle()
    {
        if (small)
        {
            me.localScale += increase;
            // From height 0 at 0.049 per frame, 20 frames reach 0.98 and the 21st reaches 1.029,
            // which snaps to 1.
            if (me.localScale.y >= to.y)
            {
                small = false;
                me.localScale = new Vector3(1, 1, 1);
                doIt = false;
            }
        }
        else
        {
            me.localScale -= increase;
            if (me.localScale.y <= 0.01f)
            {
                small = true;
                me.localScale = new Vector3(1, 0, 1);
                doIt = false;
            }
        }
    }
}
