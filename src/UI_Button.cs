/*
 * Sets one UI button's look and availability from GameManager's static state. Inspector flags pick
 * its role: ad buttons are enabled each frame only past level 2 while continued is false, and
 * sound buttons swap sprites and pass the opposite state to GameManager.SoundChange. HoldOn and
 * Release shrink and restore the scale as press feedback.
 */
using UnityEngine.UI;
using UnityEngine;


public class UI_Button : MonoBehaviour
{

    public Vector3 bigSize = new Vector3(1, 1, 1);
    public Vector3 SmallSize = new Vector3(0.95f, 0.95f, 1);
    public bool ClickWithAd;
    public bool SoundBttn;
    public Sprite soundOn;
    public Sprite soundOff;
    public bool continued;
    // Start is called before the first frame update
    void Start()
    {
        if(ClickWithAd)
        {
            // Starts disabled; from the first frame Update's CheckAds sets the real state.
            GetComponent<Button>().interactable = false;
        }
        if(SoundBttn)
        {
            if(GameManager.SOUNDS)
            {
                GetComponent<Image>().sprite = soundOn;
            }
            else
            {
                GetComponent<Image>().sprite = soundOff;
            }
        }
    }


    public void Update()
    {
        if (ClickWithAd)
        {
            CheckAds();
        }
    }
    public void HoldOn()
    {
        gameObject.GetComponent<RectTransform>().localScale = SmallSize;

    }
    public void Release()
    {
        gameObject.GetComponent<RectTransform>().localScale = bigSize;
    }

    public void CheckAds()
    {
        // Example: Level 3 with continued false enables it; Level 2, or continued true, disables
        // it.
        if (GameManager.Level > 2 && !continued)
        {
            GetComponent<Button>().interactable = true;
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }
    }

    public void SoundChange()
    {
        // The sprite shows the new state: if sound was on, soundOff is shown and false is passed.
        if (GameManager.SOUNDS)
        {
            GetComponent<Image>().sprite = soundOff;
            GameManager.SoundChange(false);
        }
        else
        {
            GetComponent<Image>().sprite = soundOn;
            GameManager.SoundChange(true);
        }
    }

}
