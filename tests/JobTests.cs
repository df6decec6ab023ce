/*
 * Plays the game end to end through Game's typed commands. Each test launches a Game, then drives
 * it with taps, drags, button presses and waits of game time, and checks the scene's objects and
 * GameManager's static state. PlayUntil is the shared driver: it steps time in tenths of a second
 * and, when an element is near, drags so that a chosen part faces it, which lets tests score,
 * clear levels or fail on purpose. State such as GameManager.Level, Ball.Type and the prefs path
 * is static and shared between Game instances, which is why test parallelization is turned off for
 * the assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, played through example's scene with its typed commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Points PlayerPrefs at a new empty temp file unless a path is passed, so a launch starts with
    /// a high score of 0 and only a reused path carries one over. The path is set before the Game
    /// is built, because a new launch already shows the stored score.
    /// </summary>
    private static Game Launch(string prefs = null)
    {
        PlayerPrefs.FilePath = prefs ?? Path.GetTempFileName();
        return new Game();
    }

    private static string Text(GameObject obj)
    {
        return obj.GetComponent<TextMeshProUGUI>().text;
    }

    private static float Gap(float a, float b)
    {
        // Gives the shortest angle between two headings, from 0 to 180. C#'s % keeps the sign of a
        // - b, so 540 is added to make the value positive before wrapping. For a = 10 and b = 350:
        // -340 + 540 = 200, 200 % 360 = 200, and 200 - 180 = 20.
        return Math.Abs(((a - b) % 360 + 540) % 360 - 180);
    }

    /// <summary>
    /// Plays as a player would until done: when an element comes near, turns the ball so that the
    /// part of its colour faces it, or with wrong set, a part of another colour.
    /// </summary>
    private static void PlayUntil(Game game, Func<bool> done, bool wrong = false)
    {
        // At most 2000 steps of 0.1 s, that is 200 seconds of game time; the assert at the end
        // fails the test if done never became true.
        for (int step = 0; step < 2000 && !done(); step++)
        {
            game.Run("wait 0.1");
            var near = game.Elements.Where(e => e.Distance < 2.5f).OrderBy(e => e.Distance).ToList();
            // Steers only for the nearest element, only when it is between 1 and 2.5 units away,
            // and only while the level is running.
            if (near.Count > 0 && near[0].Distance > 1 && GameManager.isStarted)
            {
                // With wrong set, the first part whose colour differs from the element's is
                // chosen, so the element meets a wrong colour.
                var part = game.Parts.First(p => (p.Color == near[0].Color) != wrong);
                // Parts already within 15 degrees of the element are left alone, so the ball is
                // not dragged on every step.
                if (Gap(part.Angle, near[0].Angle) > 15)
                {
                    // The drag turns 0.7 degrees a pixel, so the turn is divided by 0.7. With the
                    // ball at z 0, an element at 90 and the part at 180, turn = (0 + 90 - 180 +
                    // 720) % 360 = 270, a drag of about 385.7 pixels, which brings the part to
                    // 450, that is 90.
                    float turn = (game.Player.transform.eulerAngles.z + near[0].Angle - part.Angle + 720) % 360;
                    game.Run("drag " + (turn / 0.7f).ToString(CultureInfo.InvariantCulture) + " 0");
                }
            }
        }

        Assert.True(done());
    }

    private static bool Failed(Game game)
    {
        // A run counts as failed when the level is still marked started but the player's
        // TouchControl is no longer active.
        return GameManager.isStarted && !game.Player.GetComponent<TouchControl>().Active;
    }

    /// <summary>
    /// Scores a point first so that the fail screens have a score to show, then steers into a wrong
    /// colour. It returns on the step the fail is seen, with no extra wait.
    /// </summary>
    private static Game ScoreThenFail(string prefs = null)
    {
        var game = Launch(prefs);
        game.Run("tap");
        PlayUntil(game, () => game.Manager.POINT > 0);
        PlayUntil(game, () => Failed(game), wrong: true);
        return game;
    }

    [Fact]
    public void StartScreenShowsHighScoreSpinsRefillsAndGlides()
    {
        var game = Launch();
        Assert.Equal("Highest Score\n0", Text(game.Manager.highScoreTexts[0]));
        Assert.True(game.Manager.GetComponent<AudioSource>().isPlaying);
        var parts = game.Ball.instantiatedParts.ToList();
        float angle = game.Player.transform.eulerAngles.z;

        // Before any tap the ball spins on its own. Five seconds in, the part it started with has
        // been replaced, the player is at the origin and the ready text has grown from 0 to full
        // height.
        game.Run("wait 1");
        Assert.NotEqual(angle, game.Player.transform.eulerAngles.z);
        Assert.Equal(0, game.Manager.text_ReadyToStart.transform.localScale.y);
        game.Run("wait 4");
        Assert.DoesNotContain(parts[0], game.Ball.instantiatedParts);
        Assert.Equal(Vector3.zero, game.Player.transform.position);
        Assert.Equal(1, game.Manager.text_ReadyToStart.transform.localScale.y);
    }

    [Fact]
    public void TapStartsLevelOneButAButtonPressDoesNot()
    {
        var game = Launch();
        // Pressing the sound button touches UI, so it must not start the level the way a tap does.
        game.Run("down sound");
        game.Run("up sound");
        Assert.False(GameManager.isStarted);

        game.Run("tap");
        Assert.False(game.Manager.canvas_Start.activeSelf);
        Assert.Equal(1u, GameManager.Level);
        game.Run("wait 0.1");
        // By 0.1 s after the tap the StartAnimation is removed, so with no drag the ball keeps its
        // angle.
        Assert.Null(game.Player.GetComponent<StartAnimation>());
        float angle = game.Player.transform.eulerAngles.z;
        game.Run("wait 3");
        Assert.Equal(angle, game.Player.transform.eulerAngles.z);
    }

    [Fact]
    public void LevelRefillsTheBallShowsTheHudAndSpawnsElementsOfItsColours()
    {
        var game = Launch();
        game.Run("tap");
        game.Run("wait 0.2");
        // At 0.2 s after the tap the ball is still being rescaled. By 1.2 s it is the Half shape
        // at 1.06, the HUD has faded in and there are three waves.
        Assert.True(game.Player.transform.localScale.y < 1);

        game.Run("wait 1");
        Assert.Equal(Ball.BallType.Half, Ball.Type);
        Assert.Equal(1.06f, game.Player.transform.localScale.x, 3);
        Assert.Equal(1, game.Manager.canvas_Game.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(3, game.Manager.Spawner.GetComponent<Spawner>().Wawes.Count);
        float nearest = game.Elements.Min(e => e.Distance);
        // Each element's colour is one of the ball's part colours, so every element can be
        // matched.
        Assert.All(game.Elements, e => Assert.Contains(e.Color, game.Parts.Select(p => p.Color)));
        game.Run("wait 1");
        Assert.True(game.Elements.Min(e => e.Distance) < nearest);
    }

    [Fact]
    public void DragTurnsTheBallBySevenTenthsOfADegreeAPixel()
    {
        var game = Launch();
        game.Run("tap");
        game.Run("wait 1");
        Assert.Equal(0, game.Player.transform.eulerAngles.z, 2);
        // The expected 70 degrees is 0.7 times 100, the sum of the two offsets; the parts turn
        // with the ball, so one lands at 250.
        game.Run("drag 60 40");
        Assert.Equal(70, game.Player.transform.eulerAngles.z, 2);
        Assert.Contains(game.Parts, p => Gap(p.Angle, 250) < 0.1f);
    }

    [Fact]
    public void MatchingColourScoresAndPops()
    {
        var game = Launch();
        game.Run("tap");
        PlayUntil(game, () => game.Manager.POINT > 0);
        // One frame of 0.02 s lets the HUD text catch up with POINT.
        game.Run("wait 0.02");
        Assert.Equal(game.Manager.POINT.ToString(), game.Manager.canvas_Game.GetComponent<canvas_InGame>().levelText.text);
        Assert.True(game.Player.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void LastElementStartsTheNextLevel()
    {
        var game = Launch();
        game.Run("tap");
        PlayUntil(game, () => GameManager.Level == 2);
        // Once level two settles, elements move at 1.35, the camera size is 7, the ball is scaled
        // to 1.12, the first spawn point lies 7√2 ≈ 9.90 from the origin and there are six waves.
        game.Run("wait 1");
        Assert.Equal(1.35f, GameManager.ElementSpeed, 3);
        Assert.Equal(7, game.Manager.MainCamera.GetComponent<Camera>().orthographicSize);
        Assert.Equal(1.12f, game.Player.transform.localScale.x, 3);
        Assert.Equal(7 * Math.Sqrt(2), game.Manager.Spawner.transform.GetChild(0).position.magnitude, 2);
        Assert.Equal(6, game.Manager.Spawner.GetComponent<Spawner>().Wawes.Count);
    }

    [Fact]
    public void WrongColourEndsTheRun()
    {
        var game = ScoreThenFail();
        // The run's points fill the score text and, since the prefs file started at 0, every
        // high-score text too.
        game.Run("wait 1");
        Assert.Equal("Your Score\n" + game.Manager.POINT, Text(game.Manager.yourScore));
        Assert.All(game.Manager.highScoreTexts, t => Assert.Equal("Highest Score\n" + game.Manager.POINT, Text(t)));
        Assert.Empty(game.Elements);
        Assert.All(game.Ball.instantiatedParts, p => Assert.True((p.transform.position - game.Player.transform.position).magnitude > 1));
        Assert.Equal(0, game.Manager.canvas_Game.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1, game.Manager.canvas_Restart.GetComponent<CanvasGroup>().alpha);
        Assert.True(Game.Clickable(game.Buttons["restart"].Button));
        Assert.False(Game.Clickable(game.Buttons["continue"].Button));
        // Elements stay cleared while the fail screen waits.
        game.Run("wait 3");
        Assert.Empty(game.Elements);
    }

    [Fact]
    public void RestartPlaysLevelOneFromZeroOnceTheScreenHasFadedIn()
    {
        var game = ScoreThenFail();
        // ScoreThenFail returns at the moment of failure, so this press comes before the restart
        // screen has faded in and has no effect: the screen is still up a second later.
        game.Run("down restart");
        game.Run("up restart");
        game.Run("wait 1");
        Assert.Equal(1, game.Manager.canvas_Restart.GetComponent<CanvasGroup>().alpha);

        // Pressed again once the screen is shown, restart goes back to level one with 0 points and
        // swaps the restart screen for the HUD.
        game.Run("down restart");
        game.Run("up restart");
        game.Run("wait 1");
        Assert.Equal(1u, GameManager.Level);
        Assert.Equal(0u, game.Manager.POINT);
        Assert.Equal(0, game.Manager.canvas_Restart.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1, game.Manager.canvas_Game.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ContinueReplaysTheFailedLevelOnce()
    {
        var game = Launch();
        game.Run("tap");
        PlayUntil(game, () => GameManager.Level == 3);
        game.Run("wait 1");
        var shape = Ball.Type;
        uint score = game.Manager.POINT;
        // The point scored in level three is dropped by continue, which restores the score that
        // was noted before it.
        PlayUntil(game, () => game.Manager.POINT > score);
        PlayUntil(game, () => Failed(game), wrong: true);
        game.Run("wait 1");

        game.Run("down continue");
        game.Run("up continue");
        game.Run("wait 1");
        Assert.Equal(3u, GameManager.Level);
        Assert.Equal(shape, Ball.Type);
        Assert.Equal(score, game.Manager.POINT);
        // Continue works once: after a second fail, pressing it leaves the restart screen up.
        Assert.False(game.Buttons["continue"].Button.GetComponent<Button>().interactable);

        PlayUntil(game, () => Failed(game), wrong: true);
        game.Run("wait 1");
        game.Run("down continue");
        game.Run("up continue");
        game.Run("wait 1");
        Assert.Equal(1, game.Manager.canvas_Restart.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void SoundButtonTurnsMusicAndPopsOffAndOn()
    {
        var game = Launch();
        var icon = game.Buttons["sound"].Button.GetComponent<Image>();
        var music = game.Manager.GetComponent<AudioSource>();
        game.Run("down sound");
        game.Run("up sound");
        // Each press swaps the icon between the button's soundOff and soundOn sprites and stops or
        // resumes the music.
        Assert.Same(game.Buttons["sound"].Button.soundOff, icon.sprite);
        Assert.False(music.isPlaying);
        game.Run("down sound");
        game.Run("up sound");
        Assert.Same(game.Buttons["sound"].Button.soundOn, icon.sprite);
        Assert.True(music.isPlaying);

        // With sound off, scoring must not play the player's pop sound.
        game.Run("down sound");
        game.Run("up sound");
        game.Run("tap");
        PlayUntil(game, () => game.Manager.POINT > 0);
        Assert.False(game.Player.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PressedButtonShrinksUntilReleased()
    {
        var game = Launch();
        var button = game.Buttons["sound"].Button.transform;
        game.Run("down sound");
        Assert.Equal(new Vector3(0.95f, 0.95f, 1), button.localScale);
        game.Run("up sound");
        Assert.Equal(Vector3.one, button.localScale);
    }

    [Fact]
    public void HighScoreIsKeptForTheNextLaunch()
    {
        // Both launches share one prefs file, so the second one reads the high score that the
        // first saved.
        string prefs = Path.GetTempFileName();
        var game = ScoreThenFail(prefs);
        uint score = game.Manager.POINT;

        game = Launch(prefs);
        Assert.Equal("Highest Score\n" + score, Text(game.Manager.highScoreTexts[0]));
    }

    [Fact]
    public void RandomWaveSendsOneElementPerPart()
    {
        // Builds a wave straight from static state, with no game launched.
        Ball.Type = Ball.BallType.Quart;
        Spawner.Colors = new Color32[4];
        Assert.Equal(4, new Wawe(null, SpawnType.Randomly, 0).WaweElements.Count);
    }

    [Theory]
    [InlineData(2, new[] { Ball.BallType.Half })]
    [InlineData(5, new[] { Ball.BallType.Half, Ball.BallType.T })]
    [InlineData(6, new[] { Ball.BallType.Half, Ball.BallType.T, Ball.BallType.Quart })]
    public void LevelShapeRanges(uint level, Ball.BallType[] shapes)
    {
        var game = Launch();
        game.Run("tap");
        // Each of 40 rounds sets Level one below the wanted level, calls NextLevel and records the
        // shape once it settles. The distinct shapes are sorted by enum value, so each expected
        // array must list its shapes in that order.
        var seen = Enumerable.Range(0, 40).Select(i =>
        {
            GameManager.Level = level - 1;
            game.Manager.NextLevel();
            game.Run("wait 1.5");
            return Ball.Type;
        }).Distinct().OrderBy(t => t);
        Assert.Equal(shapes, seen);
    }
}
