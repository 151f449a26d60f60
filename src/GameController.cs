/*
 * Runs a match: a countdown, then spawning players with their HP bars, then two repeating loops.
 * One loop launches a wall of environment projectiles every 30 seconds and the other drops
 * power-ups every 10 seconds. WaveActive stays set for 18 seconds after each wave starts, and
 * CameraZoomBehavior reads it to pull the camera back. Each physics step counts living players per
 * team and ends the game when at most one team remains, showing the post-game UI and stopping both
 * loops.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{

    public int NumberOfPlayers = 2;
    /// <summary>
    /// AddPlayer fills both lists in spawn order, so each player sits at the same index in
    /// PlayerGameObjects and PlayerScripts.
    /// </summary>
    public List<GameObject> PlayerGameObjects = new List<GameObject>();
    public List<PlayerScript> PlayerScripts = new List<PlayerScript>();

    public GameObject[] PlayerPrefab;
    public GameObject[] PowerupPrefab;
	public GameObject HPPrefab;
	public GameObject Projectile;

    public bool WaveActive = false;
    public bool GameIsOver { get; set;}
    
    private Text _countdownText;
    public GameObject CountDownUI;
    public GameObject PostGameUI;
    public GameObject AudioLibraryObject;
    public SoundLibrary SoundLibrary;
    private AudioSource _applause;


    private void Awake()
    {
        _countdownText = CountDownUI.transform.Find("Text")
            .GetComponent<Text>();
        SoundLibrary = AudioLibraryObject.GetComponent<SoundLibrary>();
        // The last AudioSource on this object is taken as the applause source, so component order
        // matters.
        _applause = GetComponents<AudioSource>().Last();
    }

	// Use this for initialization
	void Start () {
        StartCoroutine(StartGameProcedure());
	}

    /// <summary>
    /// Timeline: GET READY for 0.6 s, then 3, 2, 1 at 0.2 s each, then GO! for 0.1 s. Players exist
    /// only after that, which keeps FixedUpdate from ending the game during the countdown.
    /// </summary>
    private IEnumerator StartGameProcedure()
    {
        CountDownUI.SetActive(true);
        _countdownText.text = "GET READY";
        yield return new WaitForSeconds(.6f);

        var secs = 3;
        while (secs > 0)
        {
            _countdownText.text = secs.ToString();
            yield return new WaitForSeconds(.2f);
            secs -= 1;
        }
        _countdownText.text = "GO!";
        yield return new WaitForSeconds(.1f);
        CountDownUI.SetActive(false);

        for (int i = 0; i < NumberOfPlayers; i++)
        {
            AddPlayer(i);
        }

        // START
        StartCoroutine("WaveProcedure");
        // Both loops are started by name because FixedUpdate stops them with
        // StopCoroutine(string), which only reaches coroutines started that way.
        StartCoroutine("PowerupProcedure");
    }

    private IEnumerator WaveProcedure()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(30, 31));
            var info = GetRandomWave();
            // The wave runs as its own coroutine so this loop's timer keeps counting. WaveActive
            // is cleared 18 s later, regardless of how long the wave itself takes.
            StartCoroutine(ExecuteWave(info));
            _applause.Play();
            WaveActive = true;
            StartCoroutine(StopWaveProperty(18));
        }
    }

    private IEnumerator PowerupProcedure()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(10, 10));
            Instantiate(PowerupPrefab[Random.Range(1,3)], new Vector2(Random.Range(-200, 200), Random.Range(-200, 200)), Quaternion.identity);
        }
    }

    private IEnumerator StopWaveProperty(float secs)
    {
       yield return new WaitForSeconds(secs);
        WaveActive = false;
    }

    /// <summary>
    /// Describes one wave. OriginPosition is the coordinate on the travel axis where projectiles
    /// start, Width is their half-spread across that axis, and Velocity is the travel speed they
    /// all share.
    /// </summary>
    private struct WaveInfo
    {
        public float Width { get; set; }
        public float OriginPosition { get; set; }
        public Vector2 Velocity { get; set; }
        public bool IsHorizontal { get; set; }
        public bool IsForward { get; set; }
        public GameObject Prefab { get; set; }
    }

    /// <summary>
    /// Each case starts the wave 3000 units out on one side and sends it toward the other side at
    /// 375 units per second.
    /// </summary>
    private WaveInfo GetRandomWave()
    {
        var rnd = Random.Range(1, 4);
        switch (rnd)
        {
            // left to right
            case 0:
                return new WaveInfo()
                {
                    IsHorizontal = true,
                    OriginPosition = -3000,
                    Prefab = Projectile,
                    Width = 1500,
                    Velocity = new Vector2(375, 0)
                };
            // right to left

            case 1:
                return new WaveInfo()
                {
                    IsHorizontal = true,
                    OriginPosition = 3000,
                    Prefab = Projectile,
                    Velocity = new Vector2(-375, 0),
                    Width = 1500
                };
            // top to bottom
            case 2:
                return new WaveInfo()
                {
                    IsHorizontal = false,
                    OriginPosition = 3000,
                    Prefab = Projectile,
                    Velocity = new Vector2(0, -375),
                    Width = 1500
                };
            // bottom to top
            case 3:
                return new WaveInfo()
                {
                    IsHorizontal = false,
                    OriginPosition = -3000,
                    Prefab = Projectile,
                    Velocity = new Vector2(0, 375),
                    Width = 1500
                };
            default:
                return new WaveInfo();
        }
    }
    /// <summary>
    /// Emits five projectiles per frame for 50 frames, 250 in all. Each is placed within about ±50
    /// of the origin along the travel axis and anywhere within ±Width across it.
    /// </summary>
    private IEnumerator ExecuteWave(WaveInfo info)
    {
        for (int i = 0; i < 50; i++)
        {
           yield return new WaitForEndOfFrame();
            for(int j = 0; j < 5; j++)
            {
                
                GameObject go = null;
                if (info.IsHorizontal)
                {
                    go = Instantiate(Projectile,
                        new Vector2(info.OriginPosition + Random.Range(-50, 50), Random.Range(-info.Width, info.Width)),
                        Quaternion.identity);
                    var projectileScript = go.GetComponent<Projectile>();
                    // This is set before the projectile's Start runs, so DestroyAfterLife waits 25
                    // s. At 375 units/s that is about 9400 units of travel, enough to cross from
                    // 3000 on one side past 3000 on the other.
                    projectileScript.LifeLength = 25;
                    // Lets the projectile hurt every player, including one whose ID matches its
                    // PlayerOwner.
                    projectileScript.CanHurtPlayer = true;
                    projectileScript.FireProjectile(info.Velocity, GameConstants.Teams.Environment);
                }
                else
                {
                    go = Instantiate(Projectile,
                        new Vector2(Random.Range(-info.Width, info.Width), info.OriginPosition + Random.Range(-50, 50)),
                        Quaternion.identity);
                    var projectileScript = go.GetComponent<Projectile>();
                    projectileScript.LifeLength = 25;
                    projectileScript.CanHurtPlayer = true;
                    projectileScript.FireProjectile(info.Velocity, GameConstants.Teams.Environment);
                }
            }
        }
        yield return true;

    }

    /// <summary>
    /// Cycles 0, 1, 2, 3, 0 and so on, so with five players the fifth joins Team1 again.
    /// </summary>
    private int _lastPlayerIndex;
    
    private void AddPlayer(int playerNumber)
    {
        var team = (GameConstants.Teams)_lastPlayerIndex;
        _lastPlayerIndex = _lastPlayerIndex == 3 ? 0 : _lastPlayerIndex + 1;
        var spawnPoint = GameConstants.SpawnPoints[team];
        var go = Instantiate(PlayerPrefab[(int)team], new Vector2(spawnPoint.x + Random.Range(-20.0f, 20.0f), spawnPoint.y + Random.Range(-20.0f, 20.0f)), Quaternion.identity);
        PlayerGameObjects.Add(go);
        var playerScript = go.GetComponent<PlayerScript>();
        playerScript.PlayerID = playerNumber;
        playerScript.Team = team;
        // The team name doubles as the object's tag, so a tag named after each team must exist.
        playerScript.tag = team.ToString();
        PlayerScripts.Add(playerScript);

        // The HP bar spawns at this object's position and moves to its player once SetPlayer gives
        // it a target.
        var hp = Instantiate(HPPrefab, transform.position, Quaternion.identity);
        var hpScript = hp.GetComponent<HPBehavior>();
        hpScript.SetPlayer(playerScript);
    }
    private void FixedUpdate()
    {
        // The list stays empty until the countdown finishes, so no winner is judged before players
        // exist.
        if (PlayerScripts.Count == 0)
        {
            return;
        }

        var teamCounters = new Dictionary<GameConstants.Teams, int>();
        for (int i = 0; i < 4; i++)
        {
            teamCounters.Add((GameConstants.Teams) i, 0);
        }
        foreach (var playerScript in PlayerScripts)
        {
            if (!playerScript.IsDead)
            {
                teamCounters[playerScript.Team]++;
            }
        }

        // Example: Team1 has two alive, Team2 none and Team3 one, which counts 2 teams and the
        // game continues. When Team3's last player dies the count drops to 1 and Team1 wins.
        var teamWithPlayers = teamCounters.Count(x => x.Value > 0);

        if (teamWithPlayers == 1)
        {
            var winningTeam = teamCounters.First(x => x.Value > 0).Key;
            PostGameUI.transform.Find("Panel/Text").GetComponent<Text>()
                .text = winningTeam.ToString() + " wins";
            PostGameUI.SetActive(true);
            GameIsOver = true;
            StopCoroutine("WaveProcedure");
            StopCoroutine("PowerupProcedure");
        }
        else if(teamWithPlayers == 0)
        {
            // Every player is dead at once: the game ends with no winner text set.
            PostGameUI.SetActive(true);
            GameIsOver = true;
            StopCoroutine("WaveProcedure");
            StopCoroutine("PowerupProcedure");
        }
    }
}
