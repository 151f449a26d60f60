// The jobs of ../shared/JOBS.md, one test each, then the rules they rest on: through the example's scenes and
// prefabs and the stand-in's frames, with input set by name and buttons clicked. One class: the tests run in turn.
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameConstants;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the constructor resets the shared static
    /// engine state. This covers the time scale changed by the menu, the quit flag set by exit
    /// buttons, and any inputs still held from earlier tests.
    /// </summary>
    public GameTests()
    {
        Time.timeScale = 1;
        Engine.Quitting = false;
        Engine.Inputs.Clear();
        Scenes.Register();
    }

    private static void Load(string scene)
    {
        // The single frame after loading lets the scene's objects exist before the caller looks
        // them up.
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    private static void Run(float seconds)
    {
        // Frames run until the engine clock reaches the end time, so the last frame may pass it by
        // part of a frame.
        var end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            Engine.Frame();
        }
    }

    private static GameController Game(int players = 2)
    {
        Load("ProjectileTest");
        var game = GameObject.Find("GameController").GetComponent<GameController>();
        // The player count is set after the first frame and still takes effect: the fifth-player
        // test gets five players this way.
        game.NumberOfPlayers = players;
        Run(1.4f);
        return game;
    }

    /// <summary>
    /// The button's listeners are invoked directly, as the host does. A missing object makes the
    /// Find result null and the test fails.
    /// </summary>
    private static void Click(string button) => GameObject.Find(button).GetComponent<Button>().onClick.Invoke();

    // Waits until earlier shots are gone, then holds the input for a frame and the seconds given.
    private static Projectile[] Shots(string input, float value, float seconds = 0)
    {
        // A shot disappears between 2.9 and 3.1 seconds after it is fired (see the life-length
        // checks below), so waiting 3.1 seconds clears earlier shots.
        Run(3.1f);
        Engine.Inputs[input] = value;
        Engine.Frame();
        Run(seconds);
        // The input is released so the fire is not held into later steps. The returned array holds
        // every projectile in the scene, not only the new ones.
        Engine.Inputs[input] = 0;
        return Object.FindObjectsOfType<Projectile>();
    }

    private static void Touch(PlayerScript player, Powerups powerup, GameController game)
    {
        // The powerup is spawned on the player so that the next frame's contact applies it. The
        // prefab array is indexed by the enum value.
        Object.Instantiate(game.PowerupPrefab[(int)powerup], player.transform.position, Quaternion.identity);
        Engine.Frame();
    }

    private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1, $"{expected} is not {actual}");

    private static string PostGameText() => GameObject.Find("PostGameUI").transform.Find("Panel/Text").GetComponent<Text>().text;

    [Fact]
    public void Menu()
    {
        Load("Menu");
        // Each pass returns to the menu, which is expected to select NewGameButton again. The 3x
        // button is expected to leave the time scale at 2.
        foreach (var (button, timeScale) in new[] { ("NewGame3xButton", 2f), ("NewGameButton", 1f) })
        {
            Assert.Equal("NewGameButton", Engine.Selected.gameObject.name);
            Click(button);
            Engine.Frame();
            Assert.Equal(("ProjectileTest", timeScale), (Engine.Scene, Time.timeScale));
            GameObject.Find("SceneLoader").GetComponent<SceneLoader>().LoadMenu();
            Engine.Frame();
        }
        Click("ExitGameButton");
        Assert.True(Engine.Quitting);
        // The start reads input with Windows line endings too.
        var start = Process.Start(new ProcessStartInfo("dotnet", [typeof(Scenes).Assembly.Location, "2"]) { RedirectStandardInput = true, RedirectStandardOutput = true });
        start.StandardInput.Write("1 click NewGameButton\r\n");
        start.StandardInput.Close();
        Assert.Contains("-- scene ProjectileTest loaded", start.StandardOutput.ReadToEnd());
    }

    [Fact]
    public void StartOfAGame()
    {
        Load("ProjectileTest");
        var texts = new List<string>();
        for (int frame = 0; frame < 210; frame++)
        {
            Engine.Frame();
            var text = GameObject.Find("CountDownUI")?.transform.Find("Text").GetComponent<Text>().text;
            // Only changes of the countdown text are recorded. The null at the end appears once
            // CountDownUI can no longer be found.
            if (texts.LastOrDefault() != text)
            {
                texts.Add(text);
            }
        }
        Assert.Equal(new[] { "GET READY", "3", "2", "1", "GO!", null }, texts);
        var players = GameObject.Find("GameController").GetComponent<GameController>().PlayerScripts;
        Assert.Equal(new[] { Teams.Team1, Teams.Team2 }, players.Select(p => p.Team));
        foreach (var offset in players.Select(p => p.transform.position - (Vector3)SpawnPoints[p.Team]))
        {
            // Each player must spawn within 20 units, on each axis, of its team's spawn point.
            Assert.True(Math.Abs(offset.x) <= 20 && Math.Abs(offset.y) <= 20);
        }
        Assert.Equal(players.Select(p => ColorSchemes[p.Team].HPColor), Object.FindObjectsOfType<HPBehavior>().Select(h => h.HP.GetComponent<Image>().color));
    }

    [Fact]
    public void MovingAndAiming()
    {
        var game = Game(3);
        var (p1, p2) = (game.PlayerScripts[0], game.PlayerScripts[1]);
        var (start1, start2) = (p1.transform.position, p2.transform.position);
        // The second player is killed so that its held horizontal input must not move it.
        // P1RightHorizontal aims the first player to the right.
        p2.ApplyDamage(100);
        Engine.Inputs["P1LeftHorizontal"] = Engine.Inputs["P2LeftHorizontal"] = Engine.Inputs["P1RightHorizontal"] = 1;
        Run(1);
        // Movement is about 300 units per second, and the 290 to 302 range allows for frame
        // timing. The projectile spawn point sits 50 units along the aim.
        Assert.InRange(p1.transform.position.x - start1.x, 290, 302);
        Assert.Equal(start2, p2.transform.position);
        Near(p1.transform.position + new Vector3(50, 0, 0), p1.ProjectileSpawn.position);
    }

    [Fact]
    public void Firing()
    {
        var p1 = Game().PlayerScripts[0];
        var shot = Assert.Single(Shots("P1Fire1", 1));
        Assert.Equal((Freqs.Low, 0), (shot.Frequency, shot.PlayerOwner));
        Assert.Equal(p1.ProjectileSpawn.position, shot.transform.position);
        // With no aim input, the shot flies upward at 600 units per second. The audio source
        // played is the one indexed by the Low frequency.
        Near(new Vector2(0, 600), shot.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(Color.magenta, shot.transform.Find("Projectile").GetComponent<SpriteRenderer>().color);
        Assert.True(p1.GetComponents<AudioSource>()[(int)Freqs.Low].isPlaying);
    }

    [Fact]
    public void EnemyShotFacesWhereItFliesHurtsAndIsGone()
    {
        var game = Game();
        var (p1, p2) = (game.PlayerScripts[0], game.PlayerScripts[1]);
        // The enemy is placed 200 units straight above the first player. After 0.1 seconds the
        // shot's x axis must point up, and 0.3 seconds later it must have hit for 10 damage and
        // been removed.
        p2.transform.position = p1.transform.position + new Vector3(0, 200, 0);
        var shot = Assert.Single(Shots("P1Fire1", 1, 0.1f));
        Near(new Vector3(0, 1, 0), shot.transform.rotation * new Vector3(1, 0, 0));
        Run(0.3f);
        Assert.Equal(90, p2.CurrentLife);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
    }

    [Fact]
    public void DamageNeverBelowZeroAndDeath()
    {
        var p2 = Game().PlayerScripts[1];
        p2.ApplyDamage(30);
        Assert.Equal(70, p2.CurrentLife);
        // Damage of 200 on 70 life stops at 0 rather than going to -130.
        p2.ApplyDamage(200);
        Assert.Equal(0, p2.CurrentLife);
        Assert.Equal("RIP", p2.transform.Find("Player").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(p2.GetComponent<CircleCollider2D>().enabled);
    }

    [Fact]
    public void Wave()
    {
        var game = Game();
        // The wave starts by 30 seconds of play and holds 250 shots a second later. It is over
        // again by about 48 seconds.
        Run(30);
        Assert.True(game.WaveActive);
        Assert.True(game.GetComponents<AudioSource>().Last().isPlaying);
        Run(1);
        var wave = Object.FindObjectsOfType<Projectile>();
        Assert.Equal(250, wave.Length);
        Assert.All(wave, p => Assert.Equal((true, 25f, Color.yellow), (p.CanHurtPlayer, p.LifeLength, p.transform.Find("Projectile").GetComponent<SpriteRenderer>().color)));
        Run(17);
        Assert.False(game.WaveActive);
    }

    [Fact]
    public void PowerupsAppearAndHealthHealsUpToMaxLife()
    {
        var game = Game();
        Run(10);
        var powerup = Assert.Single(Object.FindObjectsOfType<PowerupBehavior>());
        Assert.Contains(powerup.PowerupType, new[] { Powerups.RateOfFire, Powerups.Health });
        Assert.True(Math.Abs(powerup.transform.position.x) <= 200 && Math.Abs(powerup.transform.position.y) <= 200);
        var p1 = game.PlayerScripts[0];
        p1.ApplyDamage(30);
        Touch(p1, Powerups.Health, game);
        // A Health powerup heals 25, taking life from 70 to 95. The touched powerup is used up, so
        // only the one that appeared on its own remains. A second Health powerup stops at 100
        // instead of reaching 120.
        Assert.Equal(95, p1.CurrentLife);
        Assert.Single(Object.FindObjectsOfType<PowerupBehavior>());
        Touch(p1, Powerups.Health, game);
        Assert.Equal(100, p1.CurrentLife);
    }

    [Fact]
    public void FastTriplesMovementForTenSeconds()
    {
        var game = Game();
        var p1 = game.PlayerScripts[0];
        Engine.Inputs["P1LeftHorizontal"] = 1;
        Touch(p1, Powerups.Fast, game);
        // Fast triples the horizontal speed from 300 to 900, and it is back to 300 after 10
        // seconds.
        Assert.Equal(900, p1.GetComponent<Rigidbody2D>().velocity.x);
        Run(10);
        Assert.Equal(300, p1.GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void HPBarFollowsItsPlayerAndFills()
    {
        var p1 = Game().PlayerScripts[0];
        p1.ApplyDamage(30);
        Engine.Frame();
        var bar = Object.FindObjectsOfType<HPBehavior>()[0];
        Assert.Equal(p1.transform.position + new Vector3(0, 50, 0), bar.transform.position);
        // With 70 of 100 life, the bar's fill is 0.7. The bar sits 50 units above its player.
        Assert.Equal(0.7f, bar.HP.GetComponent<Image>().fillAmount, 3);
    }

    [Fact]
    public void CameraFollowsThePlayersAndTheWave()
    {
        var game = Game();
        var (p1, p2) = (game.PlayerScripts[0].transform, game.PlayerScripts[1].transform);
        Run(5);
        Near((p1.position + p2.position) * 0.5f + new Vector3(0, 0, -10), Camera.main.transform.position);
        // The camera sits at the players' midpoint at z = -10. Its size is 1600 while they are far
        // apart, 200 when they are 50 units apart, and 1700 centred on the origin during a wave.
        Assert.Equal(1600, Camera.main.orthographicSize, 0);
        p2.position = p1.position + new Vector3(50, 0, 0);
        Run(5);
        Assert.Equal(200, Camera.main.orthographicSize, 0);
        game.WaveActive = true;
        Run(5);
        Near(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Equal(1700, Camera.main.orthographicSize, 0);
    }

    [Fact]
    public void EndOfAGame()
    {
        var game = Game();
        var p1 = game.PlayerScripts[0];
        game.PlayerScripts[1].ApplyDamage(100);
        Engine.Frame();
        Assert.Equal("Team1 wins", PostGameText());
        Engine.Inputs["P1LeftHorizontal"] = Engine.Inputs["P1Fire1"] = 1;
        var position = p1.transform.position;
        // Running for 31 seconds goes past the 30 seconds a wave needs to start. After the game
        // ends, held input moves nothing and no wave, powerup or shot remains.
        Run(31);
        Assert.Equal(position, p1.transform.position);
        Assert.False(game.WaveActive);
        Assert.Empty(Object.FindObjectsOfType<PowerupBehavior>());
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
    }

    [Fact]
    public void NoLivingPlayerShowsThePanelWithoutAWinner()
    {
        var game = Game();
        game.PlayerScripts.ForEach(p => p.ApplyDamage(100));
        Engine.Frame();
        Assert.True(game.GameIsOver);
        // With no living player, the game still ends, but the panel text stays null.
        Assert.Null(PostGameText());
    }

    [Fact]
    public void AfterAGame()
    {
        var game = Game();
        game.PlayerScripts[1].ApplyDamage(100);
        Engine.Frame();
        // Exit only sets the quit flag; the scene stays, so Play can still be clicked afterwards
        // and builds a new controller.
        Click("ExitButton");
        Assert.True(Engine.Quitting);
        Click("PlayButton");
        Engine.Frame();
        var again = GameObject.Find("GameController").GetComponent<GameController>();
        Assert.NotSame(game, again);
        Assert.Null(GameObject.Find("PostGameUI"));
        GameObject.Find("SceneLoader").GetComponent<SceneLoader>().LoadMenu();
        Engine.Frame();
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void ApplauseKey()
    {
        Game();
        var (standard, output) = (Console.Out, new StringWriter());
        // The applause key is checked through console output. The real writer is restored before
        // the assertion, so any failure message goes to the real console.
        Console.SetOut(output);
        Engine.Inputs["T"] = 1;
        Engine.Frame();
        Console.SetOut(standard);
        Assert.Contains("sound: Applause", output.ToString());
    }

    [Fact]
    public void ReloadWaitsAndRateOfFireHalvesItForTenSeconds()
    {
        var game = Game();
        // Holding fire for 0.2 seconds gives one shot and 0.3 seconds gives two, so the reload
        // time lies between the two. Rate of fire gives two shots within 0.2 seconds until its 10
        // seconds run out.
        Assert.Single(Shots("P1Fire1", 1, 0.2f));
        Assert.Equal(2, Shots("P1Fire1", 1, 0.3f).Length);
        Touch(game.PlayerScripts[0], Powerups.RateOfFire, game);
        Assert.Equal(2, Shots("P1Fire1", 1, 0.2f).Length);
        Run(10);
        Assert.Single(Shots("P1Fire1", 1, 0.2f));
    }

    [Fact]
    public void Fire3PicksVeryHighBelowMinusHalfAndVeryLowAboveHalf()
    {
        Game();
        // Fire3 fires only when its value goes past 0.5 in either direction. Values of 0.4 and
        // -0.4 fire nothing.
        Assert.Equal(Freqs.VeryHigh, Assert.Single(Shots("P1Fire3", -0.6f)).Frequency);
        Assert.Equal(Freqs.VeryLow, Assert.Single(Shots("P1Fire3", 0.6f)).Frequency);
        Assert.Empty(Shots("P1Fire3", 0.4f));
        Assert.Empty(Shots("P1Fire3", -0.4f));
    }

    [Fact]
    public void OwnShotsObstaclesMeetingShotsAndLifeLength()
    {
        var game = Game();
        var p1 = game.PlayerScripts[0];
        var own = Assert.Single(Shots("P1Fire1", 1));
        // A shot does not hurt its owner. Moving it to (600, -600) sets CanHurtPlayer to false,
        // and a shot that can hurt takes 10 life from its own player.
        own.transform.position = p1.transform.position;
        Engine.Frame();
        Assert.Equal(100, p1.CurrentLife);
        own.CanHurtPlayer = true;
        own.transform.position = new Vector3(600, -600, 0);
        Engine.Frame();
        Assert.False(own.CanHurtPlayer);
        own.CanHurtPlayer = true;
        own.transform.position = p1.transform.position;
        Engine.Frame();
        Assert.Equal(90, p1.CurrentLife);

        var shots = Shots("P1Fire1", 1, 0.3f);
        // Two of the same player's shots that meet both survive. Then an enemy shot placed on them
        // removes all three.
        shots[1].transform.position = shots[0].transform.position;
        Engine.Frame();
        Assert.Equal(2, Object.FindObjectsOfType<Projectile>().Length);
        Engine.Inputs["P2Fire1"] = 1;
        Engine.Frame();
        Engine.Inputs["P2Fire1"] = 0;
        Object.FindObjectsOfType<Projectile>()[2].transform.position = shots[0].transform.position;
        Engine.Frame();
        Assert.Empty(Object.FindObjectsOfType<Projectile>());

        Assert.Single(Shots("P1Fire1", 1));
        Run(2.9f);
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        Run(0.2f);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
    }

    [Fact]
    public void FifthPlayerJoinsTeam1()
    {
        var game = Game(5);
        // With four teams, the fifth player wraps around to Team1.
        Assert.Equal(new[] { Teams.Team1, Teams.Team2, Teams.Team3, Teams.Team4, Teams.Team1 }, game.PlayerScripts.Select(p => p.Team));
    }
}
