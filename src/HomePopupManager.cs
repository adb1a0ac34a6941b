/*
 * Opens and closes a confirmation popup and, on confirmation, clears the shared game data and goes
 * back to the start scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomePopupManager : MonoBehaviour
{
    [Header("Riferimenti UI Interni al Prefab")]
    [SerializeField] private GameObject popupPanel;

    [Header("Riferimenti Esterni (da collegare)")]
    [SerializeField] private Transition_Manager transitionManager; 

    [Header("Impostazioni")]
    [SerializeField] private string nomeScenaIniziale = "IntroScene";

    void Start()
    {
        if (popupPanel != null)
        {
            popupPanel.SetActive(false);
        }
    }

    public void ApriPopup()
    {
        if (popupPanel != null)
        {
            popupPanel.SetActive(true);
        }
    }

    public void ChiudiPopup()
    {
        if (popupPanel != null)
        {
            popupPanel.SetActive(false);
        }
    }

    public void ConfermaRitornoHome()
    {
        // The reset runs before the scene change, so the next scene finds empty ingredient lists
        // and isGameActive false.
        if (GameManager.instance != null)
        {
            GameManager.instance.ResettaDati();
            GameManager.instance.isGameActive = false;
        }

        ChiudiPopup();

        if (transitionManager != null)
        {
            // The scene loads inside the transition callback, so it changes when the transition
            // calls back; with no transition manager it loads at once.
            transitionManager.PlayTransition(() =>
            {
                GameManager.instance.VaiAllaScena(nomeScenaIniziale);
            });
        }
        else
        {
            GameManager.instance.VaiAllaScena(nomeScenaIniziale);
        }
    }
}
