/*
 * Drives the menu and in-game panels from UI callbacks and the Escape key. Escape toggles pause
 * only while the active scene has build index 2, and only before GameOver or OnWin mark the game
 * as ended. Pausing freezes time through Time.timeScale. Scene changes are relative to the current
 * build index, and each in-game exit first sets the time scale back to 1 so the loaded scene is
 * not frozen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class UIManager : MonoBehaviour
{        
    public GameObject MainMenuPannel;
    public GameObject PausePannel;
    public GameObject WinPanel;
    public GameObject LosePanel;
    public GameObject PageGuide1;
    public GameObject PageGuide2;
    public Slider VolumeSlider;
    public AudioMixer AudioMixer;

    Scene currentScene;

    bool pause;
    bool gameIsEnd;

    // Start is called before the first frame update
    void Start()
    {
        pause = false;
        gameIsEnd = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!gameIsEnd)
        {
            if (SceneManager.GetActiveScene().buildIndex == 2)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (pause)
                    {
                        this.ResumeGame();
                    }
                    else
                    {
                        this.PauseGame();
                    }
                }
            }
        }
    }

    public void ApplicationStart()
    {
        // Loads the scene after the current one in build order, for example 0 to 1.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void ApplicationExit()
    {
        Application.Quit();
    }

    public void PauseGame()
    {
        pause = true;

        // A time scale of 0 stops physics and deltaTime-based movement until ResumeGame sets it
        // back to 1.
        Time.timeScale = 0;

        PausePannel.SetActive(true);
    }

    public void ResumeGame()
    {    
        pause = false;

        Time.timeScale = 1;

        PausePannel.SetActive(false);
    }

    public void BackToMenuScene()
    {
        Time.timeScale = 1;
        // Goes back two build indices, so from the game scene at index 2 it loads index 0.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 2);
    }

    public void RestartLevel()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void BackToMenu()
    {
        MainMenuPannel.SetActive(true);
    }

    public void SetVolume()
    {
        // Writes the slider value straight into the mixer's exposed "Volume" parameter, with no
        // conversion.
        AudioMixer.SetFloat("Volume", VolumeSlider.value);
    }

    public void GameOver()
    {
        LosePanel.SetActive(true);

        // Time keeps running here; gameIsEnd only stops Escape from pausing.
        gameIsEnd = true;
    }

    public void OnWin()
    {
        gameIsEnd = true;
        WinPanel.SetActive(true);
    }

    public void NextPage()
    {
        PageGuide1.SetActive(false);
        PageGuide2.SetActive(true);
    }

    public void PreviousPage()
    {
        PageGuide2.SetActive(false);
        PageGuide1.SetActive(true);
    }

}
