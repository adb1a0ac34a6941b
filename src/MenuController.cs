/*
 * Drives scene changes and a popup panel from UI buttons. Each scene method plays the transition
 * animation when one is assigned and loads the target scene through GameManager in its callback;
 * otherwise it loads the scene at once. The Orto path first calls ResettaDati, so the data is
 * reset before the scene changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuController : MonoBehaviour
{
    [SerializeField] private Transition_Manager transitionManager;
    [SerializeField] private GameObject popupPanel;

    public void TornaAllaDispensaResettata()
    {
        if (transitionManager != null)
        {
            // The scene load runs inside this callback, only after the transition's wait ends.
            transitionManager.PlayTransition(() => {
                GameManager.instance.VaiAllaScena("Dispensa"); 
            });
        }
        else
        {
            GameManager.instance.VaiAllaScena("Dispensa");
        }
    }

    public void TornaAlOrtoResettato()
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.ResettaDati();
        }

        if (transitionManager != null)
        {
            transitionManager.PlayTransition(() => {
                GameManager.instance.VaiAllaScena("Orto"); 
            });
        }
        else
        {
            GameManager.instance.VaiAllaScena("Orto");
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
}
