using UnityEngine;
using UnityEngine.UI;

public class MenuUIController : MonoBehaviour
{

    private Button NewGameButton;
    private Button NewGame3xButton;
    private Button ExitGameButton;

    private void Awake()
    {
        NewGameButton = transform.Find("Dialog/ButtonGroup/NewGameButton").GetComponent<Button>();
        NewGame3xButton = transform.Find("Dialog/ButtonGroup/NewGame3xButton").GetComponent<Button>();
        ExitGameButton = transform.Find("Dialog/ButtonGroup/ExitGameButton").GetComponent<Button>();

        NewGameButton.Select();


    }
}
