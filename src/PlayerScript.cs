/*
 * Holds one player's life, speed, team and timed power-up modifiers, and spawns projectiles when
 * ControllerBehavior asks. Firing is limited by one shared cooldown: the chosen projectile's
 * reload time scaled by RateOfFireModifier. Each shot gets the team's trail colour and plays the
 * sound for its frequency. Damage and healing are clamped to 0–MaxLife, and reaching 0 turns the
 * player into a frozen marker with no collider.
 */
using System.Collections;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public GameObject VeryLowProjectile;
    public GameObject LowProjectile;
    public GameObject HighProjectile;
    public GameObject VeryHighProjectile;

    public int MaxLife;
    public int CurrentLife;

    public float Speed;
    public GameConstants.Teams Team;
    public Sprite RIP;
    public Transform ProjectileSpawn;
    public Transform ProjectileDirection;
    private Animator _animator;
    private GameController _gameController;
    private AudioSource[] _audioSources;
    private SpriteRenderer _sr;
    private Rigidbody2D _rb2d;
    private CircleCollider2D _collider;

    private float _lastFire;
    private bool m_isMoving;

    public float RateOfFireModifier = 1.0f;
    public float MovementModifier = 1.0f;

    public int PlayerID { get; set; }

    /// <summary>
    /// ApplyDamage clamps at zero, so life reaches exactly 0 and this equality holds.
    /// </summary>
    public bool IsDead { get { return CurrentLife == 0; } }
    public bool IsSupposeToMove { get { return !_gameController.GameIsOver && !IsDead; } }


    private void Awake()
    {
        // Starting at -10 lets the first shot go off right after the level loads.
        _lastFire = -10;
        _gameController = GameObject.Find("GameController").GetComponent<GameController>();
        _audioSources = GetComponents<AudioSource>();
        _sr = transform.Find("Player").GetComponent<SpriteRenderer>();
        _rb2d = GetComponent<Rigidbody2D>();
        _collider = GetComponent<CircleCollider2D>();
    }



    public bool IsMoving
    {
        get { return m_isMoving; }
        set { m_isMoving = value; }
    }

    public void FireProjectile(GameObject projectilePrefab)
    {
        var projectileScript = projectilePrefab.GetComponent<Projectile>();

        // One _lastFire serves all four projectile kinds. Example: ReloadTime 0.4 with the
        // rate-of-fire power-up (0.5) allows a shot every 0.2 s.
        if (Time.timeSinceLevelLoad - _lastFire > projectileScript.ReloadTime*RateOfFireModifier)
        {
            _lastFire = Time.timeSinceLevelLoad;
            var go = Instantiate(projectilePrefab, ProjectileSpawn.position, Quaternion.identity);
            var projectile = go.GetComponent<Projectile>();
            projectile.PlayerOwner = PlayerID;

            var direction = ProjectileDirection.position - ProjectileSpawn.position;
            // The Vector2 widens to a Vector3 with z 0, so the velocity keeps only x and y. Its
            // length also grows with the distance between the two transforms.
            direction.Scale(new Vector2(projectile.Speed / 2, projectile.Speed / 2));

            var material = go.GetComponent<TrailRenderer>().materials[0];
            material.SetColor("_EmissionColor", GameConstants.ColorSchemes[Team].TrailColor);

            projectile.FireProjectile(direction, Team);

            // A clip that is still playing is not restarted, so rapid fire does not cut the sound
            // off.
            if (!_audioSources[(int) projectile.Frequency].isPlaying)
            {
                _audioSources[(int)projectile.Frequency].Play();
            }
        }
    }

    public void ApplyDamage(int dmg)
    {
        CurrentLife = Mathf.Clamp(CurrentLife - dmg, 0, MaxLife);

        if (IsDead)
        {
            _sr.sprite = RIP;
            _rb2d.velocity = Vector2.zero;
            _rb2d.constraints = RigidbodyConstraints2D.FreezeAll;
            // With the collider off, projectiles and players pass through the marker.
            _collider.enabled = false;
            _sr.transform.localScale = new Vector3(20, 20, 1);
        }
    }

    public void TriggerFireModifier()
    {
        RateOfFireModifier = 0.5f;
        // A second pickup starts another timer, and whichever timer finishes first resets the
        // modifier, 10 s after the earlier pickup.
        StartCoroutine("StopRateOfFire");
    }

    private IEnumerator StopRateOfFire()
    {
        yield return new WaitForSeconds(10);
        RateOfFireModifier = 1.0f;
        yield return true;
    }

    public void TriggerHealth()
    {
        CurrentLife = Mathf.Clamp(CurrentLife + 25, 0, MaxLife);
    }

    public void TriggerFastMode()
    {
        MovementModifier = 3.0f;
        StartCoroutine("StopFastMode");
    }

    private IEnumerator StopFastMode()
    {
        yield return new WaitForSeconds(10);
        MovementModifier = 1.0f;
        yield return true;
    }
}
