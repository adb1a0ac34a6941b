/*
 * Handles the intro scene's start tap. If GameManager says to skip the tutorial, or the intro was
 * already seen, it loads the game scene directly, behind a transition when one is assigned.
 * Otherwise it swaps the logo and start button for the instructions carousel. Start links this
 * manager to the carousel so that the carousel's last button can call OnStartGame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Simple manager for the intro screen.
/// - Hides the logo and the start button when the player taps "start"
/// - Shows the instructions panel (carousel)
/// When the player taps start on the last carousel slide, loads the game scene.
/// </summary>

public class IntroScreenManager : MonoBehaviour
{
    [Header("UI References")]
    [Tooltip("Logo image GameObject that will be hidden after tapping 'inizia'.")]
    public GameObject logo;

    [Tooltip("Button around the 'inizia' text. Size it so the tappable area is attorno alla scritta.")]
    public Button startButton;

    [Tooltip("Panel that contains the instructions carousel; should be inactive at start.")]
    public GameObject instructionsPanel;

    [Tooltip("Reference to the carousel script (optional, for initialization)")]
    public InstructionCarousel carousel;
    
    [Header("Transition Manager")]
    [SerializeField] private Transition_Manager transitionManager;
    
    [Header("Scene")]
    [Tooltip("Name of the scene to open when the player taps 'Start' on the last instruction slide.")]
    public string gameSceneName = "GameScene";
    
    void Start()
    {
        if (instructionsPanel != null)
        {
            // Hidden here whatever its state in the scene, so the first tap decides whether it
            // appears.
            instructionsPanel.SetActive(false);
        }

        if (startButton != null)
        {
            startButton.onClick.RemoveAllListeners();
            startButton.onClick.AddListener(OnStartClicked);
        }
        else
        {
            UnityEngine.Debug.LogWarning("IntroScreenManager: startButton reference not set.");
        }

        if (carousel != null)
        {
            // The carousel's start button only loads the scene through this reference.
            carousel.manager = this;
        }
    }

    public void OnStartClicked()
    {
        // vistoTutorialIniziale lives on the persistent GameManager, so coming back to the intro
        // later in the session skips the instructions. saltaTutorial comes from PlayerPrefs and
        // holds across sessions.
        if (GameManager.instance.saltaTutorial || GameManager.instance.vistoTutorialIniziale)
        {
            if (transitionManager != null)
            {
                transitionManager.PlayTransition(() =>
                {
                    OnStartGame();
                });
            }
            else
            {
                Debug.LogWarning("Transition_Manager non assegnato! Avvio il gioco istantaneamente.");
                OnStartGame();
            }
            // Returning here keeps the logo, button and instructions panel as they are.
            return;
        }

        if (logo != null)
        {
            logo.SetActive(false);
        }

        if (startButton != null)
        {
            startButton.gameObject.SetActive(false);
        }

        if (instructionsPanel != null)
        {
            instructionsPanel.SetActive(true);
            if (carousel != null)
            {
                // Starts from the first slide each time the panel opens.
                carousel.ShowSlide(0);
            }
        }
    }

    public void OnStartGame()
    {
        // With no name set, it logs and loads nothing.
        if (string.IsNullOrEmpty(gameSceneName))
        {
            UnityEngine.Debug.LogError("IntroScreenManager: gameSceneName is empty. Set it in the Inspector.");
            return;
        }

        SceneManager.LoadScene(gameSceneName);
    }
}
