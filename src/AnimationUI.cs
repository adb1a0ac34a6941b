using System.Collections;
using UnityEngine;

/// <summary>
/// Pulses this object's scale between its Awake scale and scaleFactor times it. Each cycle is one
/// grow and one shrink lasting animationDuration in total, and the pulse restarts whenever the
/// object is enabled.
/// </summary>
public class AnimationUI : MonoBehaviour
{
    public float animationDuration = 1.5f; // Tempo totale di un'oscillazione completa
    public float scaleFactor = 1.1f;      // Di quanto cresce il pulsante (es. 1.1 = 110% delle dimensioni originali)

    private Vector3 originalScale;
    private bool isAnimating = false;

    void Awake()
    {
        // Memorizza la scala originale all'avvio
        originalScale = transform.localScale;
    }

    // Questo metodo viene chiamato ogni volta che il pulsante appare a schermo
    void OnEnable()
    {
        // Riavvia l'animazione ogni volta che il pulsante diventa visibile
        StartPulsing();
    }

    void OnDisable()
    {
        // Ferma l'animazione se il pulsante viene disattivato per non sprecare risorse
        StopAllCoroutines();
        // Restoring the scale means a disable mid-pulse never leaves the button enlarged, and the
        // next loop starts from originalScale again.
        transform.localScale = originalScale;
        isAnimating = false;
    }

    public void StartPulsing()
    {
        // Guards against two loops writing localScale at once.
        if (!isAnimating)
        {
            StartCoroutine(ScaleLoop());
        }
    }

    private IEnumerator ScaleLoop()
    {
        isAnimating = true;

        Vector3 targetScale = originalScale * scaleFactor;
        // With 1.5 s, the button grows for 0.75 s and then shrinks for 0.75 s.
        float halfDuration = animationDuration / 2f; // Scala a metà durata per salire e a metà per scendere

        while (true)
        {
            // 1. Ingrandisce
            float timer = 0f;
            while (timer < halfDuration)
            {
                transform.localScale = Vector3.Lerp(originalScale, targetScale, timer / halfDuration);
                timer += Time.deltaTime;
                yield return null; // Aspetta il prossimo frame
            }
            // Snaps to the exact target, because the last Lerp fraction is always below 1.
            transform.localScale = targetScale;

            // 2. Rimpicciolisce
            timer = 0f;
            while (timer < halfDuration)
            {
                transform.localScale = Vector3.Lerp(targetScale, originalScale, timer / halfDuration);
                timer += Time.deltaTime;
                yield return null;
            }
            transform.localScale = originalScale;
        }
    }
}
