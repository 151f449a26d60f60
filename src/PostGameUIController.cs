/*
 * Wires the post-game panel: Play again reloads the game scene and Exit quits. LoadGame leaves
 * Time.timeScale as it is, so a double-speed match replays at double speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostGameUIController : MonoBehaviour
{
    public GameObject SceneLoaderGameObject;

    private SceneLoader _sceneLoader;
    private Button _playAgainButton;
    private Button _exitButton;

    private void Awake()
    {
        _playAgainButton = transform.Find("Panel/PlayButton").GetComponent<Button>();
        _exitButton = transform.Find("Panel/ExitButton").GetComponent<Button>();

        _sceneLoader = SceneLoaderGameObject.GetComponent<SceneLoader>();
        _playAgainButton.onClick.AddListener(() => {
            _sceneLoader.LoadGame();
        });
        _exitButton.onClick.AddListener(() => {
            _sceneLoader.ExitGame();
        });
    }
}
