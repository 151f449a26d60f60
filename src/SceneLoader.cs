/*
 * Scene switching and quit for the menus. The double-speed mode sets Time.timeScale to 2, and
 * LoadMenu restores it to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 144;
    }

   public void LoadGame()
    {
        SceneManager.LoadScene("ProjectileTest");
    }

    public void LoadGame3d()
    {
        Time.timeScale = 2.0f;
        SceneManager.LoadScene("ProjectileTest");
    }

    public void LoadMenu()
    {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Menu");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
