/*
 * Switches between the start, credits, game and pause panels, keeping exactly one tracked panel
 * active. It also toggles the level object and the title and credits music to match. Awake
 * publishes the instance as Current and seeds the active view. Start then hides the other panels
 * and shows the start screen. Escape pauses by setting timeScale to 0 and firing the pause event,
 * and pressing it again from the pause panel resumes.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{

    public GameObject StartPanel;

    public GameObject CreditPanel;

    public GameObject GamePanel;

    public GameObject PausePanel;

    public AudioSource TitleMusic;
    public AudioSource CreditsMusic;

    public LevelController CurrentLevel;

    /// <summary>
    /// Panel currently shown. SetView(GameObject) hides it before showing the next one, so it must
    /// never be null.
    /// </summary>
    private GameObject activeView;
    public enum Views
    {
        Start,
        Credits,
        Game,
        Pause
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles pause in play, and pressing it again resumes.
            if (GamePanel.activeInHierarchy)
            {
                PauseGame();
            }
            else if (PausePanel.activeInHierarchy)
            {
                ResumeGame();
            }
        }
    }

    private void PauseGame()
    {
        // A timeScale of 0 stops Time.deltaTime-driven movement and scaled WaitForSeconds timers
        // until ResumeGame sets it back to 1.
        Time.timeScale = 0;
        SetView(PausePanel);
        EventManager.TriggerGamePaused();
    }


    public static GameController Current { get; private set; }

    private void Awake()
    {
        Current = this;
        // Seeding with GamePanel means the first SetView(StartPanel) in Start hides the game panel
        // and, because the old view is GamePanel, also deactivates the level object.
        activeView = GamePanel;
    }

    void Start()
    {
        StartPanel.SetActive(false);
        CreditPanel.SetActive(false);
        PausePanel.SetActive(false);
        SetView(StartPanel);
    }


    public void StartGame()
    {
        // The level is initialized before the game panel is shown, and the panel switch is what
        // reactivates the level object.
        CurrentLevel.InitializeLevel();
        TitleMusic.Stop();
        CreditsMusic.Stop();
        SetView(GamePanel);
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        SetView(GamePanel);
        EventManager.TriggerGameResumed();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void SetView(Views view)
    {
        switch (view)
        {
            case Views.Start:
                SetView(StartPanel);
                TitleMusic.Play();
                CreditsMusic.Stop();
                break;
            case Views.Credits:
                SetView(CreditPanel);
                TitleMusic.Stop();
                CreditsMusic.Play();
                break;
            case Views.Game:
                TitleMusic.Stop();
                CreditsMusic.Stop();
                SetView(GamePanel);
                break;
            // This case only swaps panels: time scale and the pause event are handled by
            // PauseGame, not here.
            case Views.Pause:
                SetView(PausePanel);
                break;
        }
    }

    private void SetView(GameObject view)
    {
        // Requesting the panel already shown changes nothing, though the Views overload still runs
        // its music calls.
        if (view == activeView)
            return;

        activeView.SetActive(false);
        view.SetActive(true);

        // The level object is touched only when leaving or entering the game panel. Going from
        // Game to Pause turns it off, and going from Pause to Game turns it back on. Going from
        // Pause to Credits leaves it as it is.
        if (activeView == GamePanel || view == GamePanel)
        {
            CurrentLevel.gameObject.SetActive(GamePanel.activeInHierarchy);
        }

        activeView = view;
    }
}
