/*
 * A floating bar that follows one player 50 units above it, tinted with the team's HP colour, and
 * fills in proportion to that player's remaining life. SetPlayer must be called before it does
 * either.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBehavior : MonoBehaviour
{
    public GameObject HP;
    private Image _hpImage;
    private Transform _playerTransform;

    private void Awake()
    {
        _hpImage = HP.GetComponent<Image>();
    }

    public void SetLife(float lifePercent)
    {
        _hpImage.fillAmount = Mathf.Clamp(lifePercent, 0, 1);
    }

    public void SetPlayer(PlayerScript playerScript)
    {
        _playerTransform = playerScript.gameObject.transform;
        _hpImage.color = GameConstants.ColorSchemes[playerScript.Team].HPColor;
    }

	// Update is called once per frame
	void Update () {
	    if (_playerTransform == null)
	    {
	        return;
	    }
	    var pos = _playerTransform.position;
        transform.position = new Vector3(pos.x, pos.y + 50, pos.z);
	}

    void FixedUpdate()
    {
        var playerScript = _playerTransform.gameObject.GetComponent<PlayerScript>();
        // The float cast avoids integer division, so 75 of 100 gives 0.75 rather than 0.
        var lifePercent = (float) playerScript.CurrentLife/playerScript.MaxLife;
        _hpImage.fillAmount = lifePercent;
    }
}
