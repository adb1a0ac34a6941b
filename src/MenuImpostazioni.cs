/*
 * Settings panel that binds two volume sliders and a skip-tutorial toggle to AudioManager and
 * GameManager. AggiornaValoriUI copies the current values into the controls with the WithoutNotify
 * setters, so filling them in fires no listener and writes nothing back. It runs in Start before
 * the listeners are added, and again on every ApriMenu. User changes flow the other way through
 * the listeners, and GameManager saves the toggle's value to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuImpostazioni : MonoBehaviour
{
    [Header("Riferimenti UI")]
    [SerializeField] private Slider sliderMusica;
    [SerializeField] private Slider sliderSFX;
    [SerializeField] private Toggle toggleSkipTutorial;

    [Header("Pulsanti")]
    [SerializeField] private Button pulsanteChiudi;

    void Start()
    {
        AggiornaValoriUI();

        if (sliderMusica != null)
        {
            sliderMusica.onValueChanged.AddListener(AlCambioVolumeMusica);
        }
        if (sliderSFX != null)
        {
            sliderSFX.onValueChanged.AddListener(AlCambioVolumeSFX);

            // Reuses an EventTrigger already on the slider, or adds one.
            EventTrigger trigger = sliderSFX.gameObject.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = sliderSFX.gameObject.AddComponent<EventTrigger>();
            }

            EventTrigger.Entry entry = new EventTrigger.Entry();
            // Playing the test click on pointer release gives one sound when the drag ends, not
            // one for each value change while the slider moves.
            entry.eventID = EventTriggerType.PointerUp; 
            entry.callback.AddListener((data) => { SuonaTestVolume(); });
            trigger.triggers.Add(entry);
        }

        if (toggleSkipTutorial != null)
        {
            toggleSkipTutorial.onValueChanged.AddListener(AlCambioToggleTutorial);
        }

        if (pulsanteChiudi != null)
        {
            pulsanteChiudi.onClick.RemoveAllListeners();
            pulsanteChiudi.onClick.AddListener(ChiudiMenu);
        }
    }

    private void AlCambioVolumeMusica(float valore)
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.ImpostaVolumeMusica(valore);
        }
    }

    private void AlCambioVolumeSFX(float valore)
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.ImpostaVolumeSFX(valore);
        }
    }

    private void SuonaTestVolume()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayClick();
        }
    }

    private void AlCambioToggleTutorial(bool saltoAttivo)
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.ImpostaSaltoTutorial(saltoAttivo);
        }
    }

    public void ApriMenu()
    {
        AggiornaValoriUI();
        // Values are refreshed before the panel shows, so it opens with the current volumes and
        // skip setting.
        gameObject.SetActive(true);

        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayClick();
        }
    }

    public void ChiudiMenu()
    {
        gameObject.SetActive(false);
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayClick();
        }
    }
    
    private void AggiornaValoriUI()
    {
        if (AudioManager.instance != null)
        {
            if (sliderMusica != null)
                sliderMusica.SetValueWithoutNotify(AudioManager.instance.volumeBGM);
            
            if (sliderSFX != null)
                sliderSFX.SetValueWithoutNotify(AudioManager.instance.volumeSFX);
        }

        if (GameManager.instance != null && toggleSkipTutorial != null)
        {
            // Shows saltaTutorial, which may have been loaded from PlayerPrefs in GameManager's
            // Awake.
            toggleSkipTutorial.SetIsOnWithoutNotify(GameManager.instance.saltaTutorial);
        }
    }
}
