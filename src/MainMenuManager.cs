/*
 * Menu button handlers that load the scene named by game or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    //pull the scene for later
    public string game = "BetaEnviro";
    public void StartGame()
    {
        SceneManager.LoadScene(game);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Credits()
    {
    }
}
