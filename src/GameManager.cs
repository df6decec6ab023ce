/*
 * Drives level flow: sets difficulty from the static Level, sizes the camera, spawn areas and
 * player, chooses a ball type and hands off to Ball, Spawner and the canvases. A level runs
 * NextLevel, which triggers the Ball transformation, whose end calls StartLevel to launch
 * spawning; LastElementDone or Failed then ends it. The high score is kept in PlayerPrefs and
 * shown in every highScoreTexts label. Many fields are static so other scripts read them through
 * the class name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
    public GameObject MainCamera;
    public GameObject Player;
    public GameObject Spawner;

    [Space] public static uint Level = 0;
    public uint POINT = 0;
    /// <summary>
    /// POINT as of the start of the current level, restored by Continue.
    /// </summary>
    private uint lastPoint = 0;

    public static float ElementSpeed = 10.0f;

    private float currCameraSize;
    public float MaxCameraSize = 20;
    public float smallBall_Scale = 0.25f;

    public static ActiveCanvas activeCanvas = ActiveCanvas.Start;

    public static bool SOUNDS = true;


    //START GAMES
    [Space] public static bool isStarted = false;
    public static bool readyToStart = false;
    public LevelStatus levelStatus = LevelStatus.Stopped;

    //CANVASES
    [Space] public GameObject canvas_Start;
    public GameObject canvas_Restart;
    public GameObject canvas_Game;
    public GameObject text_ReadyToStart;
    public GameObject yourScore;
    public GameObject bttn_Continue;

    //FOR REKLAM
    [Space] public static bool LevelAdsReady = false;
    public static bool LevelAdsClosed = false;
    public static bool LevelAdsFailedToLoad = false;

    public static bool rewardedAdReady = false;
    public static bool rewardedAdClosed = false;

    //HIGH SCORE TEXTS

    public GameObject[] highScoreTexts;

    [Space] public static float NextWaweWaiting = 10;
    public static float RepeatingWaweWaiting = 0.75f;
    public static float IncreasedElementsWaiting = 0.75f;

    /// <summary>
    /// Static and assigned only while null, so the first GameManager to start supplies the music
    /// for SoundChange.
    /// </summary>
    [Space] private static AudioSource gameMusic;

    private void Start()
    {
        if (gameMusic == null)
        {
            gameMusic = GetComponent<AudioSource>();
        }

        //HIGH SCORE
        if (!PlayerPrefs.HasKey("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", 0);
        }

        foreach (var obj in highScoreTexts)
        {
            obj.GetComponent<TextMeshProUGUI>().text = "Highest Score\n" + PlayerPrefs.GetInt("HighScore");
        }

        // SetMainCamera runs before the spawner and player setup because both read the camera size
        // it sets.
        SetElementSpeed();
        SetMainCamera();
        SetSpawnersPos();
        SetPlayerScale();
        StartAnimation();
    }

    private void StartAnimation()
    {
        Player.GetComponent<TouchControl>().Active = false;
        Player.GetComponent<StartAnimation>().goCenter = true;
    }

    public void NextLevel(bool same = false)
    {
        // Stops this manager's coroutines before the level counter advances.
        StopAllCoroutines();
        Level += 1;
        lastPoint = POINT;

        byte rnd;

        // Levels 1-2 use Half only, 3-5 pick Half or T, 6 onward any of the three; the integer
        // Random.Range excludes its upper bound.
        if (Level < 3)
        {
            rnd = 0;
        }
        else if (Level < 6)
        {
            rnd = (byte) Random.Range(0, 2);
        }
        else
        {
            rnd = (byte) Random.Range(0, 3);
        }


        Ball.BallType type = (Ball.BallType) rnd;
        // When same is true the random pick is ignored and the ball keeps its layout, though
        // ReFill still gives it new colors.
        if (!same)
        {
            Player.GetComponent<Ball>().TransformIt(type);
        }
        else
        {
            Player.GetComponent<Ball>().TransformIt(Ball.Type);
        }
    }

    //CALLS FROM BALL AFTER TRANSFORMING DONE
    public void StartLevel()
    {
        SetElementSpeed();
        SetMainCamera();
        SetPlayerScale();
        SetSpawnersPos();
        // Three waves per level, with the repeat cap growing by five every third level: Level 4
        // gives 12 waves and MaxRepeat 5, since 4/3 is 1 in integer math.
        Spawner.GetComponent<Spawner>().StartLevel((int) Level * 3, (int) (Level / 3) * 5);
        canvas_Game.GetComponent<canvas_InGame>().show = false;
        canvas_Game.GetComponent<canvas_InGame>().doIt = true;
    }


    private void SetElementSpeed()
    {
        // Levels 0 and 1 get 2*0.6 = 1.2; from Level 2 speed is (Level + 2.5)/2*0.6, so Level 5
        // gives 3.75*0.6 = 2.25.
        ElementSpeed = (Level < 2 ? 2 : (Level + 2.5f) / 2) * 0.6f;
        NextWaweWaiting = 1.3f;
    }

    private void SetMainCamera()
    {
        // The size only changes while it is under MaxCameraSize; after that currCameraSize keeps
        // its last value. Level 3 gives 6 + 1.5 = 7.5.
        if (MainCamera.GetComponent<Camera>().orthographicSize < MaxCameraSize)
        {
            currCameraSize = 6 + Level / 2f;
            MainCamera.GetComponent<Camera>().orthographicSize = currCameraSize;
        }
    }


    private void SetSpawnersPos()
    {
        var spawnerScript = Spawner.GetComponent<Spawner>();

        // Puts the four areas at the corners of a square whose half side is currCameraSize:
        // top-left, top-right, bottom-left, bottom-right.
        spawnerScript.SpawnAreas[0].transform.position = new Vector3(-1 * currCameraSize, currCameraSize);
        spawnerScript.SpawnAreas[1].transform.position = new Vector3(currCameraSize, currCameraSize);

        spawnerScript.SpawnAreas[2].transform.position = new Vector3(-1 * currCameraSize, -1 * currCameraSize);
        spawnerScript.SpawnAreas[3].transform.position = new Vector3(currCameraSize, -1 * currCameraSize);
    }

    private void SetPlayerScale()
    {
        // Scale grows by 6/50 = 0.12 per unit of camera size above 6: size 7.5 gives 1.18, and
        // elements get a quarter of that, 0.295.
        float size = (MainCamera.GetComponent<Camera>().orthographicSize - 6) / 50;
        size = (size * 6) + 1;
        Player.transform.localScale = new Vector3(size, size);
        smallBall_Scale = size / 4;
    }

    public void StartGame()
    {
        Element.dontGo = false;
        isStarted = true;
        Player.GetComponent<TouchControl>().Active = true;
        Player.transform.position = Vector2.zero;
        // Destroying the component also ends its spinning and its refill coroutine.
        Destroy(Player.GetComponent<StartAnimation>());
        canvas_Start.SetActive(false);
        // Reset to 0 so NextLevel's increment starts play at Level 1.
        Level = 0;
        NextLevel(false);
    }

    public void ReadyToStart()
    {
        readyToStart = true;
        text_ReadyToStart.GetComponent<TextScaler>().doIt = true;
    }

    public void LastElementDone()
    {
        // Advances only once the spawner has set WaweDone, which happens after the last wave and
        // its trailing wait.
        if (levelStatus == LevelStatus.WaweDone)
        {
            NextLevel(false);
        }
    }

    public void Failed()
    {
        //HIGH SCORE CONTROL
        if (POINT >= PlayerPrefs.GetInt("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", (int) POINT);
        }

        foreach (var obj in highScoreTexts)
        {
            obj.GetComponent<TextMeshProUGUI>().text = "Highest Score\n" + PlayerPrefs.GetInt("HighScore");
        }

        //SET TEXTS
        yourScore.GetComponent<TextMeshProUGUI>().text = "Your Score\n" + POINT;


        //STOP COROUTINES AND ROTATINGS
        Spawner.GetComponent<Spawner>().STOPSPAWNING();
        // Spawning is halted before elements are destroyed so no new ones appear after the
        // failure.
        StopAllCoroutines();
        StopRotatings();


        Player.GetComponent<Ball>().ExplodeIt();
        canvas_Game.GetComponent<canvas_InGame>().show = true;
        canvas_Game.GetComponent<canvas_InGame>().doIt = true;
        canvas_Restart.GetComponent<canvas_Fade>().FadeIn();
    }

    private void StopRotatings()
    {
        Spawner.GetComponent<Rotator>().SpawnerRotate = 0;
        Player.GetComponent<TouchControl>().Active = false;

        // Removes every element still in flight so none can reach the ball after a failure.
        GameObject[] elements = GameObject.FindGameObjectsWithTag("element");

        foreach (var obj in elements)
        {
            Destroy(obj);
        }
    }

    public void ActiveRotatings()
    {
        // Sets the spawner spin to 30 degrees per second.
        Spawner.GetComponent<Rotator>().SpawnerRotate = 30;
        Player.GetComponent<TouchControl>().Active = true;
    }

    //CALLS FROM RESTART BUTTONS (REKLAM DONE BUTTON)
    public void ReStart()
    {
        bttn_Continue.GetComponent<UI_Button>().continued = false;
        canvas_Restart.GetComponent<canvas_Fade>().FadeOut();
        Level = 0;
        POINT = 0;
        lastPoint = 0;
        ActiveRotatings();
        NextLevel(false);
    }

    //CALLS FROM CONTINUE BUTTONS (REKLAM DONE BUTTON)
    public void Continue()
    {
        canvas_Restart.GetComponent<canvas_Fade>().FadeOut();
        // Decremented because NextLevel increments it again, so the failed level is replayed with
        // the score from its start.
        Level = Level - 1;
        POINT = lastPoint;
        ActiveRotatings();
        NextLevel(true);
        bttn_Continue.GetComponent<UI_Button>().continued = true;
    }


    //AUDIO CHANGE
    public static void SoundChange(bool on)
    {
        // Uses the static music source, so a GameManager's Start must have run first.
        if (on)
        {
            gameMusic.Play();
            SOUNDS = true;
        }
        else
        {
            gameMusic.Stop();
            SOUNDS = false;
        }
    }
}
