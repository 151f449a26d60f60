/*
 * A projectile that flies at a set velocity and faces its direction of travel. It destroys itself
 * after LifeLength seconds, or on hitting a player or an opposing projectile. Players fire it
 * through PlayerScript and GameController fires it for waves; either way FireProjectile sets
 * velocity and team colour after instantiation. Collisions are routed by the other object's layer.
 */
using System.Collections;
using UnityEngine;

public class Projectile : MonoBehaviour {

    public float Speed;
    public int Damage;
    public float LifeLength;
    public int PlayerOwner;
    public bool CanHurtPlayer;

    public float ReloadTime;

    public GameConstants.Freqs Frequency;

    private BoxCollider2D _collider;
    private Rigidbody2D _rb2d;
    private SpriteRenderer _sr;
    void Awake()
    {
        _collider = GetComponent<BoxCollider2D>();
        _rb2d = GetComponent<Rigidbody2D>();
        _sr = transform.Find("Projectile").GetComponent<SpriteRenderer>();
        // Starts transparent so nothing shows before FireProjectile assigns a colour.
        _sr.color = new Color(_sr.color.r, _sr.color.g, _sr.color.b, 0);

    }


    // Use this for initialization
    void Start ()
	{
        // Running this from Start instead of Awake lets a spawner set LifeLength right after
        // Instantiate.
        StartCoroutine(DestroyAfterLife());
	}

    private IEnumerator DestroyAfterLife()
    {
        yield return new WaitForSeconds(LifeLength);
        Destroy(gameObject);
        yield return true;
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == (int) GameConstants.Layers.Player)
        {
            HandlePlayerCollision(collision);
        }
        else if (collision.gameObject.layer == (int) GameConstants.Layers.Environment)
        {
            HandleEnvironmentCollision(collision);
        }
        else
        {
            // Any layer other than Player or Environment is handled as another projectile.
            HandleProjectileCollision(collision);
        }
    }

    private void HandlePlayerCollision(Collision2D collision)
    {
        var playerScript = collision.gameObject.GetComponent<PlayerScript>();
        // The owner is spared only while CanHurtPlayer is false.
        if (playerScript.PlayerID == PlayerOwner && !CanHurtPlayer)
        {
            return;
        }

        playerScript.ApplyDamage(Damage);
        Destroy(gameObject);
    }

    private void HandleProjectileCollision(Collision2D collision)
    {
        var projectile = collision.gameObject.GetComponent<Projectile>();
        // Only this projectile is destroyed here; the other one runs its own handler for the same
        // contact.
        if (PlayerOwner != projectile.PlayerOwner)
        {
            Destroy(gameObject);
        }
        else
        {
        }
    }

    private void HandleEnvironmentCollision(Collision2D collision)
    {
        // After hitting the environment, the owner exemption applies again.
        CanHurtPlayer = false;
    }

    public void FireProjectile(Vector2 velocity, GameConstants.Teams team)
    {
        _rb2d.velocity = velocity;
        _sr.color = GameConstants.ColorSchemes[team].WaveColor;
        StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn()
    {
        // Raises alpha by 0.1 per physics step, clamped at 1, so from 0 it takes ten steps.
        while (_sr.color.a < 1.0f)
        {
            yield return new WaitForFixedUpdate();
            _sr.color = new Color(_sr.color.r, _sr.color.g, _sr.color.b, Mathf.Clamp(_sr.color.a + .1f, 0, 1));
        }
        yield return true;
    }

	// Update is called once per frame
	void Update ()
	{
	    var velocity = _rb2d.velocity;
        // Atan2 gives the heading in degrees, e.g. velocity (0, 375) gives 90, so the sprite
        // points along its motion.
        var angle = Mathf.Atan2(velocity.y, velocity.x)*Mathf.Rad2Deg;
	    transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
	    
    }
}
