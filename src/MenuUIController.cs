/*
 * Wires the main menu's three buttons to SceneLoader: a normal game, a game at double time scale,
 * and quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUIController : MonoBehaviour
{
    public GameObject SceneLoaderGameObject;

    private SceneLoader _sceneLoader;
    private Button NewGameButton;
    private Button NewGame3xButton;
    private Button ExitGameButton;

    private void Awake()
    {
        // Buttons are found by hierarchy path, so renaming them or moving them out of
        // Dialog/ButtonGroup breaks these lookups.
        NewGameButton = transform.Find("Dialog/ButtonGroup/NewGameButton").GetComponent<Button>();
        NewGame3xButton = transform.Find("Dialog/ButtonGroup/NewGame3xButton").GetComponent<Button>();
        ExitGameButton = transform.Find("Dialog/ButtonGroup/ExitGameButton").GetComponent<Button>();

        // Gives the first button initial focus so a controller can navigate the menu without a
        // mouse.
        NewGameButton.Select();

        _sceneLoader = SceneLoaderGameObject.GetComponent<SceneLoader>();
        NewGameButton.onClick.AddListener(() => {
            _sceneLoader.LoadGame();
        });
        NewGame3xButton.onClick.AddListener(() => {
            _sceneLoader.LoadGame3d();
        });
        ExitGameButton.onClick.AddListener(() => {
            _sceneLoader.ExitGame();
        });


    }
}
