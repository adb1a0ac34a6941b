/*
 * Pages through a sprite array in one Image. currentIndex is its only state: Next and Prev move it
 * by one within bounds, and ShowSlide clamps any index. Each of them then calls UpdateUI, which
 * swaps the sprite and shows only the controls that apply. IntroScreenManager sets manager and
 * calls ShowSlide(0) when it opens the panel. The start button marks the intro as seen on
 * GameManager and asks that manager to load the game scene, behind a transition when one is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the instructions carousel: shows one image at a time and handles Next/Prev.
/// This component is attached to the Panel that contains the three instruction Images.
/// </summary>
public class InstructionCarousel : MonoBehaviour
{
    [Tooltip("Image component that will display the current slide sprite.")]
    public Image centerImage;
    
    [SerializeField] private Transition_Manager transitionManager;

    [Tooltip("Sprites for the slides (3 expected, but any number works)")]
    public Sprite[] slides;

    [Tooltip("Right arrow button (Next)")]
    public Button nextButton;

    [Tooltip("Left arrow button (Prev)")]
    public Button prevButton;

    [Tooltip("Button shown on the last slide to actually start the game")]
    public Button startGameButton;

    [HideInInspector]
    public IntroScreenManager manager; // set by IntroScreenManager when showing the panel

    private int currentIndex = 0;

    void Start()
    {
        if (nextButton != null)
        {
            // Drops listeners added earlier at runtime, so each click calls Next only once.
            nextButton.onClick.RemoveAllListeners();
            nextButton.onClick.AddListener(Next);
        }
        if (prevButton != null)
        {
            prevButton.onClick.RemoveAllListeners();
            prevButton.onClick.AddListener(Prev);
        }
        if (startGameButton != null)
        {
            startGameButton.onClick.RemoveAllListeners();
            startGameButton.onClick.AddListener(OnStartButtonClicked);
        }
        UpdateUI();
    }

    void OnStartButtonClicked()
    {
        // Disabled at once, so taps made during the transition cannot start the game again.
        startGameButton.interactable = false;

        if (transitionManager != null)
        {
            transitionManager.PlayTransition(() =>
            {
                if (manager != null)
                {
                    GameManager.instance.vistoTutorialIniziale = true;
                    manager.OnStartGame();
                }
                else
                {
                    UnityEngine.Debug.LogWarning("InstructionCarousel: manager not assigned for StartGame button.");
                }
            });
        }
        else
        {
            Debug.LogWarning("Transition_Manager non assegnato! Avvio il gioco istantaneamente.");
            GameManager.instance.vistoTutorialIniziale = true;
            if (manager != null)
            {
                manager.OnStartGame();
            }
        }
    }

    public void ShowSlide(int index)
    {
        if (slides == null || slides.Length == 0) return;
        // With 3 slides, ShowSlide(5) shows slide 2 and ShowSlide(-1) shows slide 0.
        currentIndex = Mathf.Clamp(index, 0, slides.Length - 1);
        UpdateUI();
    }

    public void Next()
    {
        if (slides == null || slides.Length == 0) return;
        // At the last slide Next does nothing; it does not wrap around to the first.
        if (currentIndex < slides.Length - 1)
        {
            currentIndex++;
            UpdateUI();
        }
    }

    public void Prev()
    {
        if (slides == null || slides.Length == 0) return;
        if (currentIndex > 0)
        {
            currentIndex--;
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        // Update center image
        if (slides != null && slides.Length > 0 && centerImage != null)
        {
            centerImage.sprite = slides[currentIndex];
        }

        // Arrows visibility
        if (prevButton != null)
            prevButton.gameObject.SetActive(currentIndex > 0);

        // With 3 slides: index 0 shows only Next, index 1 shows both arrows, and index 2 hides
        // Next and shows the start button.
        if (nextButton != null)
            nextButton.gameObject.SetActive(currentIndex < slides.Length - 1);

        // Start button only on last slide
        if (startGameButton != null)
            startGameButton.gameObject.SetActive(currentIndex == slides.Length - 1);
    }
}
