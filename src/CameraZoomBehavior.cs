/*
 * Each frame, frames the camera on the living players. It takes the bounding box of their
 * positions, and while no wave is active it aims at the box centre with an orthographic size from
 * the box's larger side. During a wave it pulls back to a fixed wide view of the origin.
 * GameController supplies the player lists and the WaveActive flag, and the camera eases toward
 * its target rather than jumping.
 */
using System.Linq;
using UnityEngine;

public class CameraZoomBehavior : MonoBehaviour
{
    public GameObject GameControllerObject;

    private GameController _gameControllerScript;
    private Vector3 _targetCameraPosition;
    private float _targetZoom;

    public float XDiff;
    public float YDiff;

    private void Awake()
    {
        _gameControllerScript = GameControllerObject.GetComponent<GameController>();
    }

	private void Update()
	{
        CalculateOrthographicSize();
	}

    private void CalculateOrthographicSize()
    {
        if (_gameControllerScript.PlayerGameObjects.Count == 0)
        {
            return;
        }
        // NaN marks that no bounds are set yet, so the first living player seeds all four values
        // and later players only widen them.
        var minX = float.NaN;
	    var maxX = float.NaN;
        var minY = float.NaN;
        var maxY = float.NaN;

        foreach(var player in _gameControllerScript.PlayerScripts.Where(x=>!x.IsDead))
        {
            if(float.IsNaN(minX))
            {
                minX = player.gameObject.transform.position.x;
                maxX = player.gameObject.transform.position.x;
                minY = player.gameObject.transform.position.y;
                maxY = player.gameObject.transform.position.y;
            }
            else
            {
                minX = Mathf.Min(player.gameObject.transform.position.x, minX);
                maxX = Mathf.Max(player.gameObject.transform.position.x, maxX);
                minY = Mathf.Min(player.gameObject.transform.position.y, minY);
                maxY = Mathf.Max(player.gameObject.transform.position.y, maxY);
            }
        }

        XDiff = maxX - minX;
        YDiff = maxY - minY;

        if (_gameControllerScript.WaveActive)
        {
            _targetZoom = 1700f;
            _targetCameraPosition = new Vector3(0, 0, -10);
        }
        else
        {
            _targetCameraPosition = new Vector3((minX + maxX) / 2, (minY + maxY) / 2, -10);
            // Example: players spread 900 wide and 300 tall give size 900, while two players
            // almost touching give 200, the lower limit.
            _targetZoom = Mathf.Clamp(Mathf.Max(XDiff, YDiff), 200, 1600);
        }

        // The factor deltaTime × 2.5 closes part of the remaining gap each frame; at 60 fps that
        // is about 4% per frame, so most of the gap is gone within about a second.
        Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, _targetCameraPosition,
            Time.deltaTime * 2.5f);
        Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, _targetZoom, Time.deltaTime * 2.5f);

	}
}
