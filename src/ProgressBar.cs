/*
 * Animates an Image fill to a target value, then plays a clip chosen by score range and pulses the
 * bar container. SetProgress clamps the target, stops any running fill and pulse coroutines and
 * restores the container scale before starting AnimateBar, so each call replaces the previous
 * animation. AttivaBarra first sets the fill to zero, so the bar grows from empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))] 
public class ProgressBar : MonoBehaviour
{
    /// <summary>
    /// Ranges are in percent (0–100); RiproduciAudioPerPunteggio plays the clip of the first range
    /// that contains the score.
    /// </summary>
    [System.Serializable]
    public struct AudioRange
    {
        public string nome; 
        [Range(0, 100)] public float minPunteggio;
        [Range(0, 100)] public float maxPunteggio;
        public AudioClip clip;
    }

    [Header("Riferimenti UI")]
    public Image fillImage;
    [Tooltip("Trascina qui l'oggetto padre della barra per l'effetto pulsazione")]
    public Transform barContainer; 

    [Header("Impostazioni Animazione")]
    public float tempoAnimazione = 1.5f;

    [Header("Impostazioni Effetto Pulse")]
    public float pulseScale = 1.1f;
    public float pulseDuration = 0.3f;
    private int pulseCount = 1; // SERVE SOLO IN CASO DI DOPPIA PULSAZIONE

    [Header("Configurazione Audio")]
    [Tooltip("Definisci i range usando valori da 0 a 100. Ordine importante!")]
    public List<AudioRange> audioRanges; 

    private AudioSource audioSource; 
    private Coroutine animationCoroutine;
    private Coroutine pulseCoroutine;
    /// <summary>
    /// Scale taken in Awake; the pulse grows from it and SetProgress restores it.
    /// </summary>
    private Vector3 originalScale;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;

        if (barContainer != null)
        {
            originalScale = barContainer.localScale;
        }
        else
        {
            originalScale = transform.localScale;
        }
        
        if (fillImage != null)
        {
            fillImage.fillAmount = 0f;
        }
    }

    public void AttivaBarra(float valoreFinaleNormalizzato)
    {
        if (fillImage != null)
        {
            fillImage.fillAmount = 0f; 
        }
        
        SetProgress(valoreFinaleNormalizzato, tempoAnimazione);
    }

    public void SetProgress(float targetProgress, float duration)
    {
        // Out-of-range targets are clamped; e.g. 1.4 becomes 1 and -0.2 becomes 0.
        targetProgress = Mathf.Clamp01(targetProgress);

        if (animationCoroutine != null) 
        {
            StopCoroutine(animationCoroutine);
        }

        // La pulsazione gira per conto suo e va fermata a parte
        if (pulseCoroutine != null) StopCoroutine(pulseCoroutine);

        // A pulse stopped midway can leave the container enlarged, so its scale is restored here.
        if (barContainer != null)
        {
            barContainer.localScale = originalScale; 
        }

        animationCoroutine = StartCoroutine(AnimateBar(targetProgress, duration));
    }

    private IEnumerator AnimateBar(float targetValue, float duration)
    {
        float startValue = fillImage.fillAmount;
        float timeElapsed = 0f;

        // Durations of 0.01 s or less skip the animation and jump straight to the target.
        if (duration > 0.01f)
        {
            while (timeElapsed < duration)
            {
                timeElapsed += Time.deltaTime;
                float t = timeElapsed / duration;

                // SmoothStep eases the start and end, and it clamps t, so a last frame that
                // overruns the duration cannot push past the target.
                t = Mathf.SmoothStep(0f, 1f, t);

                fillImage.fillAmount = Mathf.Lerp(startValue, targetValue, t);
                yield return null; 
            }
        }

        fillImage.fillAmount = targetValue;

        if (targetValue > 0f) 
        {
            // E.g. a target of 0.72 becomes a score of 72, which then falls in a range such as
            // 60–80.
            RiproduciAudioPerPunteggio(targetValue * 100f);

            if (barContainer != null)
            {
                // Storing the coroutine lets SetProgress stop the pulse, and waiting on it keeps
                // animationCoroutine set until the pulse ends.
                yield return pulseCoroutine = StartCoroutine(PulseEffect());
            }
        }

        animationCoroutine = null;
    }

    private void RiproduciAudioPerPunteggio(float punteggio)
    {
        if (audioSource == null || audioRanges == null) return;

        foreach (AudioRange range in audioRanges)
        {
            if (punteggio >= range.minPunteggio && punteggio <= range.maxPunteggio)
            {
                if (range.clip != null)
                {
                    audioSource.PlayOneShot(range.clip);
                    Debug.Log($"Audio riprodotto: {range.nome} (Punteggio: {punteggio})");
                }
                // Returns at the first match even if its clip is null, so later ranges are never
                // tried. List order decides shared boundaries: a score of 50 that matches both
                // 0–50 and 50–100 uses whichever range comes first.
                return; 
            }
        }
    }

    private IEnumerator PulseEffect()
    {
        // With the default 0.3 s pulse, 0.15 s is spent growing to pulseScale times the original
        // size and 0.15 s shrinking back, repeated pulseCount times.
        float halfDuration = pulseDuration / 2f;

        for (int i = 0; i < pulseCount; i++)
        {
            float time = 0f;

            while (time < halfDuration)
            {
                time += Time.deltaTime;
                float t = time / halfDuration;
                float currentScale = Mathf.SmoothStep(0f, 1f, t);
                barContainer.localScale = Vector3.Lerp(originalScale, originalScale * pulseScale, currentScale);
                yield return null;
            }

            time = 0f;

            while (time < halfDuration)
            {
                time += Time.deltaTime;
                float t = time / halfDuration;
                float currentScale = Mathf.SmoothStep(0f, 1f, t);
                barContainer.localScale = Vector3.Lerp(originalScale * pulseScale, originalScale, currentScale);
                yield return null;
            }

            barContainer.localScale = originalScale; 
        }
    }
}
