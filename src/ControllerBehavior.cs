/*
 * Reads one player's controller each frame and applies it. The left stick sets velocity, scaled by
 * the player's speed and movement modifier, and the right stick turns the body. The fire inputs
 * request one of the four projectile kinds from PlayerScript, which enforces the reload time. Axis
 * and button names are built as "P" plus PlayerID + 1, so the input settings need one set per
 * player.
 */
using UnityEngine;

public class ControllerBehavior : MonoBehaviour
{
    private Rigidbody2D _rb2d;
    private PlayerScript _player;
    public float angle;

    public float leftHorizontal;
    public float rightHorizontal;
    public float leftVertical;
    public float rightVertical;

    private SoundLibrary _soundLibrary;

    void Awake()
    {
        _rb2d = GetComponent<Rigidbody2D>();
        _player = GetComponent<PlayerScript>();
        _soundLibrary = GameObject.Find("/GameController/SoundLibrary").GetComponent<SoundLibrary>();
    }

    // Update is called once per frame
    void Update()
    {

        // Does nothing for PlayerID -1, after game over, or once the player is dead.
        if (_player.PlayerID + 1 == 0 || !_player.IsSupposeToMove)
        {
            return;
        }

        leftHorizontal = Input.GetAxis("P" + (_player.PlayerID + 1) + "LeftHorizontal");
        leftVertical = Input.GetAxis("P" + (_player.PlayerID + 1) + "LeftVertical");
        var movement = new Vector2(leftHorizontal * _player.Speed*_player.MovementModifier,
            leftVertical * _player.Speed * _player.MovementModifier);
        _rb2d.velocity = movement;

        // IsMoving flips only when the state changes, so it tracks whether the stick is held away
        // from centre.
        if (_player.IsMoving && movement == Vector2.zero)
        {
            _player.IsMoving = false;

        }
        if (!_player.IsMoving && movement != Vector2.zero)
        {
            _player.IsMoving = true;
        }

        rightHorizontal = Input.GetAxis("P" + (_player.PlayerID + 1) + "RightHorizontal");
        rightVertical = Input.GetAxis("P" + (_player.PlayerID + 1) + "RightVertical");
        var rightStickVector = new Vector2(rightHorizontal, rightVertical);

        // Below this dead zone the last facing is kept, instead of snapping to a zero-length look
        // direction.
        if(System.Math.Abs(rightHorizontal) > 0.001f || System.Math.Abs(rightVertical) > 0.001f)
        {
            var rotation = Quaternion.LookRotation(Vector3.forward, rightStickVector);
            gameObject.transform.rotation = rotation;
        }

        if(Input.GetButton("P" + (_player.PlayerID + 1) + "Fire1"))
        {
            _player.FireProjectile(_player.LowProjectile);
        }
        if (Input.GetButton("P" + (_player.PlayerID + 1) + "Fire2"))
        {
            _player.FireProjectile(_player.HighProjectile);
        }
        // Fire3 is read as an axis: below -0.5 it fires the very high kind, and above 0.5 the very
        // low one.
        var fire3 = Input.GetAxis("P" + (_player.PlayerID + 1) + "Fire3");
        if (fire3 < -0.5f)
        {
            _player.FireProjectile(_player.VeryHighProjectile);
        }
        if (fire3 > 0.5f)
        {
            _player.FireProjectile(_player.VeryLowProjectile);
        }

        if (Input.GetKey(KeyCode.T))
        {
            AudioSource.PlayClipAtPoint(_soundLibrary.Applause, Camera.main.transform.position, 1.0f);
        }
    }
}
