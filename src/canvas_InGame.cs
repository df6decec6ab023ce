/*
 * Shows the current score from GameManager.POINT every frame and, while doIt is set, moves the
 * CanvasGroup's alpha 0.2 per frame toward the target chosen by show. Callers set show to the
 * canvas's current state and doIt to true: show false fades it in, show true fades it out, and
 * show flips when the fade completes.
 */
using TMPro;
using UnityEngine;

public class canvas_InGame : MonoBehaviour
{
    private CanvasGroup me;
    public bool show = false;
    public bool doIt = false;

    public TextMeshProUGUI levelText;

    private GameManager manager;

    private void Start()
    {
        manager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        me = transform.GetComponent<CanvasGroup>();
    }

    private void Update()
    {
        if (doIt)
        {
            if (!show)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        levelText.text = manager.POINT.ToString();
    }


    public void Hide()
    {
        // Completion is detected on the frame after the limit is reached, so from alpha 1 a hide
        // takes about six frames.
        if (me.alpha <= 0)
        {
            me.alpha = 0;
            show = false;
            doIt = false;
        }
        else
        {
            me.alpha -= 0.2f;
        }
    }

    public void Show()
    {
        if (me.alpha >= 1)
        {
            me.alpha = 1;
            show = true;
            doIt = false;
        }
        else
        {
            me.alpha += 0.2f;
        }
    }
}
