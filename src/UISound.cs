/*
 * Plays a UI sound through AudioManager when the attached Button is clicked, choosing a built-in
 * sound by SoundType or a custom clip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class UISound : MonoBehaviour, IPointerClickHandler 
{
    [Header("Tipo di Suono")]
    [Tooltip("Scegli un suono dalla libreria dell'AudioManager o scegli 'Custom' per assegnarne uno specifico.")]
    public SoundType soundToPlay;

    [Header("Suono Personalizzato")]
    [Tooltip("Questo campo viene usato SOLO se 'Sound To Play' è impostato su 'Custom'.")]
    public AudioClip customClip;

    public void OnPointerClick(PointerEventData eventData)
    {
        Button button = GetComponent<Button>();
        // Clicks on a non-interactable button stay silent.
        if (button != null && !button.interactable)
        {
            return;
        }

        PlaySound();
    }

    private void PlaySound()
    {
        if (AudioManager.instance == null)
        {
            return;
        }

        // A Custom choice with no clip falls through to the switch, which has no Custom case, so
        // nothing plays.
        if (soundToPlay == SoundType.Custom && customClip != null)
        {
            AudioManager.instance.PlaySFX(customClip);
            return;
        }

        // Any SoundType without a case here plays nothing.
        switch (soundToPlay)
        {
            case SoundType.Click:
                AudioManager.instance.PlayClick();
                break;
            case SoundType.Errore:
                AudioManager.instance.PlayErrore();
                break;
            case SoundType.Successo:
                AudioManager.instance.PlaySuccesso();
                break;
            case SoundType.PopUp:
                AudioManager.instance.PlayPopUp();
                break;
            case SoundType.AggiungiLista:
                AudioManager.instance.PlayAggiungiLista();
                break;
        }
    }
}
