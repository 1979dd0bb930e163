/*
 * Runs the level's flow and UI. Start records the health bar width and finds the hero, the can
 * and, on boss levels, the boss. Each frame, Update toggles pause on Escape or joystick button 9
 * and shows the held fish's icon. Pause and Resume set Time.timeScale to 0 or 1, and the static
 * GameIsPaused flag records which one applies. DrawStatScreen waits three seconds and then shows
 * the frozen lose screen, which Restart undoes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the flag keeps its value across scene loads; Restart clears it.
    /// </summary>
    public static bool GameIsPaused = false;
    public GameObject Player;
    public PlayerHeroBase playerHeroBase;
    public PlayerHeroCan playerHeroCan;
    public bool bossLevel;
    public BossBase bossBase;
    public RectTransform playerHealthBar;
    public float healthWidth;
    public RectTransform bossHealthBar;
    public GameObject pauseMenuUI;
    public GameObject loseUI;
    public GameObject winUI;
    public string level;
    protected FishType heldFish;
    public Sprite[] fishStuff;
    public Image ability1;
    // Start is called before the first frame update
    void Start()
    {
        healthWidth = playerHealthBar.rect.width;
        playerHeroBase = FindObjectOfType<PlayerHeroBase>();
        playerHeroCan = FindObjectOfType<PlayerHeroCan>();
        if (bossLevel) {
            bossBase = FindObjectOfType<BossBase>();
        }
        heldFish = FishType.None;
    }
    public void Continue()
    {
        SceneManager.LoadScene("BetaEnviroM");
    }

    public void Win()
    {
        winUI.SetActive(true);
    }

    // Update is called once per frame
    void Update() {
        // Press the escape key to pause/resume the game
        if (Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.Joystick1Button9)) {
            // already paused.
            if (GameIsPaused) {
                Resume();
            }
            // already playing
            else {
                Pause();
            }
        }
        // This runs every frame, so Start must have found a PlayerHeroCan.
        heldFish = playerHeroCan.HeldFish;
        Debug.Log(heldFish);
        // Each fish picks the sprite at its own numeric value, so fishStuff needs five entries;
        // for example, Blue (2) shows fishStuff[2].
        switch (heldFish) {
            case FishType.None:
                ability1.sprite = fishStuff[0];
                break;
            case (FishType.Red):
                ability1.sprite = fishStuff[1];
                break;
            case FishType.Blue:
                ability1.sprite = fishStuff[2];
                break;
            case FishType.Green:
                ability1.sprite = fishStuff[3];
                break;
            case FishType.Yellow:
                ability1.sprite = fishStuff[4];
                break;
        }
    }
    void Resume() {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        GameIsPaused = false;
    }
    void Pause() {
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        GameIsPaused = true;
    }
    public void Restart() {
        // Time scale and the paused flag are reset here because the lose screen and pause set them.
        SceneManager.LoadScene(level);
        Time.timeScale = 1f;
        GameIsPaused = false;
    }
    public void RedrawHeroHealth()
    {
        // Adding one to both values keeps the bar visible; for example, 0 of 9 health gives 1/10 =
        // 0.1.
        float health = ((float)(playerHeroBase.currentHealth + 1) / (float)(playerHeroBase.maxHealth + 1));
        Debug.Log(health);
        playerHealthBar.gameObject.transform.localScale = new Vector2(health, 1);
    }
    public void RedrawBossHealth()
    {
        // Negative health is raised to zero so the scale never goes below zero; there is no upper
        // limit.
        float health = bossBase.health / bossBase.maxHealth;
        if (health < 0) {
            health = 0;
        }
        bossHealthBar.localScale = new Vector2(health, 1);
    }
    public void DrawStatScreen()
    {
        StartCoroutine(DelayLose(3)); // takes an additional three seconds to draw
    }
    public void Quit()
    {
        Application.Quit();
    }
    void Lose()
    {
        loseUI.SetActive(true);
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Time.time stops advancing while timeScale is 0, so pausing also delays the lose screen.
    /// </summary>
    private IEnumerator DelayLose(float duration) 
    {
        float startTime = Time.time;
        float currentTime = startTime;
        while (currentTime < startTime + duration)
        {
            currentTime = Time.time;
            yield return null;
        }
        Lose();
    }
}
