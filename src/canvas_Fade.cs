/*
 * Fades a CanvasGroup in or out by three times the frame time per frame, about a third of a second
 * in all. Input is blocked during every fade and turned back on only after a fade-in reaches full
 * alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class canvas_Fade : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    public void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void FadeIn()
    {
        StartCoroutine(Fade(true));
    }

    public void FadeOut()
    {
        StartCoroutine(Fade(false));
    }

    IEnumerator Fade(bool fadeIn = false)
    {
        canvasGroup.interactable = false;
        if (fadeIn)
        {
            while (canvasGroup.alpha < 1)
            {
                // At 60 frames per second each step adds 0.05, so a full fade takes 20 frames.
                canvasGroup.alpha += Time.deltaTime * 3;
                yield return null;
            }

            canvasGroup.interactable = true;
            yield return null;
        }
        else
        {
            canvasGroup.interactable = false;
            while (canvasGroup.alpha > 0)
            {
                canvasGroup.alpha -= Time.deltaTime * 3;
                yield return null;
            }

            yield return null;
        }
    }
}
