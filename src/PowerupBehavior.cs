/*
 * A one-use pickup: whatever enters its trigger gets the power-up matching PowerupType, then the
 * pickup destroys itself.
 */
using UnityEngine;

public class PowerupBehavior : MonoBehaviour
{

    public GameConstants.Powerups PowerupType;
    private void OnTriggerEnter2D(Collider2D collider)
    {
        var playerScript = collider.gameObject.GetComponent<PlayerScript>();

        // Fast triples movement and RateOfFire halves the reload, each for 10 s; Health adds 25
        // life, capped at MaxLife.
        switch (PowerupType)
        {
            case GameConstants.Powerups.Fast:
                playerScript.TriggerFastMode();
                break;
            case GameConstants.Powerups.Health:
                playerScript.TriggerHealth();
                break;
            case GameConstants.Powerups.RateOfFire:
                playerScript.TriggerFireModifier();
                break;
        }
        Destroy(gameObject);


    }
}
