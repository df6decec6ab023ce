// The host's part: builds the objects that the game's scene would hold, wired as the scripts
// expect, runs frames on the engine stand-in of stubs/, turns typed commands into touches and
// button presses, and prints what the screen would show. Art is not drawn; sprites are blank.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene once in the constructor, wiring each script's references by hand, then
/// runs one frame so the scripts' Start has fired before the first command. Run turns a typed
/// command into touches, each held in Input.touches for exactly one engine frame, or into a press
/// and release of a button from the Buttons table, then returns Screen, which reads the scene back
/// as text. Down and up must alternate, since pressed holds the one name that is down. Engine,
/// Input, EventSystem.current and GameManager's statics are shared, so a new Game replaces the
/// scene of any earlier one.
/// </summary>
public class Game
{
    public const string Usage =
        "usage: tap | drag DX DY | down NAME | up NAME (NAME: sound, restart, continue) | wait SECONDS | quit";

    /// <summary>
    /// Taps and button presses all touch this one point, and each drag starts from it.
    /// </summary>
    private static readonly Vector2 ScreenCentre = new Vector2(540, 960);

    public readonly GameManager Manager;
    public readonly GameObject Player;
    /// <summary>
    /// Keyed by the command word; Click is built once by Button from the new script, so each up
    /// calls that same delegate.
    /// </summary>
    public readonly Dictionary<string, (UI_Button Button, Action Click)> Buttons = new Dictionary<string, (UI_Button, Action)>();
    private readonly AudioSource music;
    private readonly TextMeshProUGUI yourScore;
    private readonly TextMeshProUGUI highScore;
    private readonly CanvasGroup hud;
    private readonly CanvasGroup gameOver;
    /// <summary>
    /// The name held by a down command, or null; while it is set, another down is refused and only
    /// up with this same name is accepted.
    /// </summary>
    private string pressed;

    /// <summary>
    /// A launch: the scene of the game, as the engine would load it, and its first frame.
    /// </summary>
    public Game()
    {
        // NewScene destroys the objects of any earlier Game, and the GameManager statics, which
        // outlive the scene, are set back here so each launch begins alike.
        Engine.NewScene();
        GameManager.Level = 0;
        GameManager.isStarted = false;
        GameManager.readyToStart = false;
        GameManager.SOUNDS = true;

        var managerObject = new GameObject("GameManager") { tag = "GameManager" };
        Manager = managerObject.AddComponent<GameManager>();
        managerObject.AddComponent<UITouch>();
        music = managerObject.AddComponent<AudioSource>();
        music.Play();

        Manager.MainCamera = new GameObject("Main Camera");
        Manager.MainCamera.AddComponent<Camera>().orthographicSize = 5;

        // HalfPart is the left half disc and QuarterPart the top-left quarter of a ball of radius
        // 0.5, drawn around the part's own centre; the slots below turn them to their sides.
        Player = Manager.Player = new GameObject("Player") { tag = "Player" };
        Player.transform.position = new Vector3(0, -3);
        var ball = Player.AddComponent<Ball>();
        // Offsetting the disc centre by a quarter puts each shape's box on its own origin: the
        // half disc's arc runs from (0.25, 0.5) round through (-0.25, 0) to (0.25, -0.5), spanning
        // x from -0.25 to 0.25.
        ball.HalfPart = Part("HalfPart", 90, 270, new Vector2(0.25f, 0));
        ball.QuarterPart = Part("QuarterPart", 90, 180, new Vector2(0.25f, -0.25f));
        Player.AddComponent<TouchControl>();
        Player.AddComponent<StartAnimation>();
        Player.AddComponent<AudioSource>();
        // The slot angles turn each shape counter-clockwise: HalfRight's 180 flips the left half
        // to the right, and 90, 270 and 180 carry the top-left quarter to bottom-left, top-right
        // and bottom-right, matching each slot's offset.
        Child(Player, "HalfLeft", -0.25f, 0, 0);
        Child(Player, "HalfRight", 0.25f, 0, 180);
        Child(Player, "QLT", -0.25f, 0.25f, 0);
        Child(Player, "QLB", -0.25f, -0.25f, 90);
        Child(Player, "QRT", 0.25f, 0.25f, 270);
        Child(Player, "QRB", 0.25f, -0.25f, 180);

        Manager.Spawner = new GameObject("Spawner");
        var spawner = Manager.Spawner.AddComponent<Spawner>();
        Manager.Spawner.AddComponent<Rotator>();
        spawner.Manager = managerObject;
        // The prefab stays out of the scene, so it gets no frame calls and no tag search finds it;
        // its copies get the SpriteRenderer whose colour Elements reads, a Rigidbody2D the engine
        // moves by velocity, and a circle collider, since the engine's polygon test only checks
        // against circles.
        spawner.prefab_smallBall = Engine.Prefab("SmallBall");
        spawner.prefab_smallBall.tag = "element";
        spawner.prefab_smallBall.AddComponent<Element>();
        spawner.prefab_smallBall.AddComponent<SpriteRenderer>();
        spawner.prefab_smallBall.AddComponent<Rigidbody2D>();
        spawner.prefab_smallBall.AddComponent<CircleCollider2D>();
        for (int i = 0; i < 4; i++)
        {
            spawner.SpawnAreas[i] = Child(Manager.Spawner, "SpawnArea" + i);
        }

        Manager.canvas_Start = new GameObject("canvas_Start", typeof(RectTransform));
        Manager.text_ReadyToStart = Child(Manager.canvas_Start, "text_ReadyToStart", ui: true);
        Manager.text_ReadyToStart.AddComponent<TextScaler>().small = true;
        Manager.text_ReadyToStart.transform.localScale = new Vector3(1, 0, 1);
        // The sound button's click is taken from its own new UI_Button, while restart and continue
        // ignore the script and bind the manager's methods.
        var sound = Button(Manager.canvas_Start, "sound", button => button.SoundChange);
        sound.SoundBttn = true;
        sound.soundOn = new Sprite { name = "sound on" };
        sound.soundOff = new Sprite { name = "sound off" };

        Manager.canvas_Game = new GameObject("canvas_Game", typeof(RectTransform));
        hud = Manager.canvas_Game.AddComponent<CanvasGroup>();
        hud.alpha = 0;
        Manager.canvas_Game.AddComponent<canvas_InGame>().levelText = Text(Manager.canvas_Game, "text_Score");

        Manager.canvas_Restart = new GameObject("canvas_Restart", typeof(RectTransform));
        gameOver = Manager.canvas_Restart.AddComponent<CanvasGroup>();
        gameOver.alpha = 0;
        // Starting non-interactable, this group makes Clickable refuse restart and continue until
        // something sets it back.
        gameOver.interactable = false;
        Manager.canvas_Restart.AddComponent<canvas_Fade>();
        yourScore = Text(Manager.canvas_Restart, "text_YourScore");
        Manager.yourScore = yourScore.gameObject;
        highScore = Text(Manager.canvas_Restart, "text_HighScore");
        Manager.highScoreTexts = new[] { Text(Manager.canvas_Start, "text_HighScore").gameObject, highScore.gameObject };
        Button(Manager.canvas_Restart, "restart", button => Manager.ReStart);
        Manager.bttn_Continue = Button(Manager.canvas_Restart, "continue", button => Manager.Continue).gameObject;
        Manager.bttn_Continue.GetComponent<UI_Button>().ClickWithAd = true;

        EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
        Engine.Frame();
    }

    public Ball Ball => Player.GetComponent<Ball>();

    /// <summary>
    /// Each part's colour and the angle it faces, from the ball's centre.
    /// </summary>
    public IEnumerable<(Color32 Color, float Angle)> Parts =>
        Ball.instantiatedParts.Select(p => (p.GetComponent<SpriteRenderer>().color, AngleOf(p.transform.position - Player.transform.position)));

    /// <summary>
    /// Each element in flight: its colour, its angle and its distance from the centre.
    /// </summary>
    public IEnumerable<(Color32 Color, float Angle, float Distance)> Elements =>
        GameObject.FindGameObjectsWithTag("element")
            .Select(e => (e.GetComponent<SpriteRenderer>().color, AngleOf(e.transform.position), e.transform.position.magnitude));

    /// <summary>
    /// Atan2 gives -180 to 180 degrees; adding 360 before the remainder maps it into 0 to 360, so
    /// (0, -1) gives -90 + 360 = 270.
    /// </summary>
    private static float AngleOf(Vector3 v)
    {
        return (float) ((Math.Atan2(v.y, v.x) * 180 / Math.PI + 360) % 360);
    }

    /// <summary>
    /// Runs one typed command and returns what the screen shows after it, or the usage.
    /// </summary>
    public string Run(string line)
    {
        // An empty or blank line leaves no words, so command is null and every branch falls
        // through to the usage.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault();
        if (command == "tap" && words.Length == 1)
        {
            Touch(TouchPhase.Began, ScreenCentre);
            Touch(TouchPhase.Ended, ScreenCentre);
        }
        else if (command == "drag" && words.Length == 3 && Parse(words[1], out float dx)
                 && Parse(words[2], out float dy))
        {
            Touch(TouchPhase.Began, ScreenCentre);
            // Four more frames: Moved at a quarter, half and three quarters of the offset, then
            // Ended at the full offset, so drag 100 -40 ends at (640, 920).
            for (int step = 1; step <= 4; step++)
            {
                Touch(step < 4 ? TouchPhase.Moved : TouchPhase.Ended, new Vector2(ScreenCentre.x + dx * step / 4, ScreenCentre.y + dy * step / 4));
            }
        }
        else if (command == "down" && words.Length == 2 && Buttons.ContainsKey(words[1]) && pressed == null)
        {
            var button = Buttons[words[1]].Button;
            // A button on an inactive canvas counts as off screen too, and nothing changes:
            // pressed stays null.
            if (!button.gameObject.activeInHierarchy)
            {
                return words[1] + " is not on the screen";
            }

            pressed = words[1];
            // Set before the Began frame so that frame already sees pointer 0 over UI with this
            // button selected; up removes it after the Ended frame.
            EventSystem.current.pointersOverUI.Add(0);
            EventSystem.current.currentSelectedGameObject = button.gameObject;
            Touch(TouchPhase.Began, ScreenCentre);
            button.HoldOn();
        }
        else if (command == "up" && words.Length == 2 && words[1] == pressed)
        {
            pressed = null;
            Touch(TouchPhase.Ended, ScreenCentre);
            EventSystem.current.pointersOverUI.Remove(0);
            var (button, click) = Buttons[words[1]];
            button.Release();
            // Release always runs, but the bound click only fires when Clickable allows, so a
            // press on the locked game-over screen does nothing.
            if (Clickable(button))
            {
                click();
            }
        }
        else if (command == "wait" && words.Length == 2 && Parse(words[1], out float seconds))
        {
            Wait(seconds);
        }
        else
        {
            return Usage;
        }

        return Screen();
    }

    private void Wait(float seconds)
    {
        // Rounds to whole frames: with a deltaTime of 0.02, wait 1 runs 50 frames and wait 0.005
        // runs none.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
        {
            Engine.Frame();
        }
    }

    public string Screen()
    {
        var start = Manager.canvas_Start.activeSelf
            ? "start screen: " + Show(Manager.highScoreTexts[0].GetComponent<TextMeshProUGUI>().text) + ", ready text at "
              + Number(Manager.text_ReadyToStart.transform.localScale.y)
            : "start screen: gone";
        var elements = Elements.Select(e => Hex(e.Color) + " at " + Degrees(e.Angle) + ", " + Number(e.Distance) + " away");
        return string.Join(Environment.NewLine,
            "time " + Number(Time.time) + " s, level " + GameManager.Level + ", score " + Manager.POINT,
            "ball " + Ball.Type + ", turned " + Degrees(Player.transform.eulerAngles.z) + ": "
            + string.Join(", ", Parts.Select(p => Hex(p.Color) + " faces " + Degrees(p.Angle))),
            "elements: " + (elements.Any() ? string.Join("; ", elements) : "none"),
            start,
            "HUD: alpha " + Number(hud.alpha) + ", score " + Show(Manager.canvas_Game.GetComponent<canvas_InGame>().levelText.text),
            "game over: alpha " + Number(gameOver.alpha) + (gameOver.interactable ? ", interactable, " : ", ")
            + Show(yourScore.text) + ", " + Show(highScore.text) + ", continue " + (Buttons["continue"].Button.GetComponent<Button>().interactable ? "enabled" : "disabled"),
            "music " + (music.isPlaying ? "on" : "off") + ", sound button shows " + Buttons["sound"].Button.GetComponent<Image>().sprite.name
            + ", pop sound " + (Player.GetComponent<AudioSource>().isPlaying ? "played" : "not played"),
            "buttons: " + string.Join(", ", Buttons.Select(b => b.Key + " at " + Math.Round(b.Value.Button.transform.localScale.x * 100) + "%")));
    }

    /// <summary>
    /// A click lands only when the button and every canvas group above it are interactable.
    /// </summary>
    public static bool Clickable(UI_Button button)
    {
        // Walks from the button up through every parent; a missing CanvasGroup or Button does not
        // block, only one present with interactable false.
        for (var t = button.transform; t != null; t = t.parent)
        {
            if (t.GetComponent<CanvasGroup>() is { interactable: false } || t.GetComponent<Button>() is { interactable: false })
            {
                return false;
            }
        }

        return true;
    }

    private void Touch(TouchPhase phase, Vector2 position)
    {
        // The touch exists for exactly this one frame; clearing it afterwards keeps later frames,
        // such as those of wait, from seeing it again.
        Input.touches = new[] { new Touch { position = position, phase = phase } };
        Engine.Frame();
        Input.touches = new Touch[0];
    }

    private static string Hex(Color32 c)
    {
        return "#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
    }

    private static bool Parse(string word, out float value)
    {
        // Invariant culture, so "1.5" parses on any machine and "1,5" fails, giving the usage.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    private static string Number(float value)
    {
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    private static string Degrees(float angle)
    {
        // Rounds before the remainder so 359.6 prints as 0° rather than 360°; Math.Round sends
        // halves to the even number.
        return Math.Round(angle) % 360 + "°";
    }

    private static string Show(string text)
    {
        // Null text prints as empty quotes, since the null-conditional gives null and
        // concatenation treats it as empty; newlines become spaces to keep one line per item.
        return "\"" + text?.Replace("\n", " ") + "\"";
    }

    private static GameObject Part(string name, int from, int to, Vector2 centre)
    {
        var part = Engine.Prefab(name);
        part.tag = "Ball_Part";
        part.AddComponent<SpriteRenderer>();
        part.AddComponent<Rigidbody2D>();
        // Seven arc points from "from" to "to" in sixths, so 30° steps for the half and 15° for
        // the quarter, with the centre in front to close the wedge: eight points in all.
        part.AddComponent<PolygonCollider2D>().points = Enumerable.Range(0, 7)
            .Select(i => (from + (to - from) * i / 6.0) * Math.PI / 180)
            .Select(a => new Vector2(centre.x + 0.5f * (float) Math.Cos(a), centre.y + 0.5f * (float) Math.Sin(a)))
            .Prepend(centre).ToArray();
        return part;
    }

    private static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float angle = 0, bool ui = false)
    {
        var child = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Parenting with worldPositionStays false before setting local values, so the given x, y
        // and angle are relative to the parent.
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y);
        child.transform.localEulerAngles = new Vector3(0, 0, angle);
        return child;
    }

    private static TextMeshProUGUI Text(GameObject canvas, string name)
    {
        return Child(canvas, name, ui: true).AddComponent<TextMeshProUGUI>();
    }

    private UI_Button Button(GameObject canvas, string name, Func<UI_Button, Action> click)
    {
        var button = Child(canvas, "bttn_" + name, ui: true);
        button.AddComponent<Button>();
        button.AddComponent<Image>();
        var script = button.AddComponent<UI_Button>();
        Buttons[name] = (script, click(script));
        return script;
    }
}
