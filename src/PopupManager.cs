/*
 * Shows a queue of sprites one at a time in a panel. MostraPopup enqueues sprites and starts the
 * display only when the panel is hidden. Each image is sized to its aspect ratio and scaled in
 * with an overshoot. A background click scales the image out and then shows the next queued
 * sprite, hiding the panel once the queue is empty. The inAnimazione flag ignores clicks while
 * either animation runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;

    [Header("Riferimenti UI")]
    [SerializeField] private GameObject pannelloPrincipale;
    
    [SerializeField] private Image immaginePopup;
    [SerializeField] private Button bottoneSfondo;

    [Header("Impostazioni Animazione")]
    [SerializeField] private float durataAnimazione = 0.3f; 
    [SerializeField] private float effettoElastico = 1.1f;  
    
    private Queue<Sprite> codaImmagini = new Queue<Sprite>();
    private bool inAnimazione = false;
    /// <summary>
    /// Height read from the image's rect in Awake; every sprite keeps this height and gets its
    /// width from its own aspect ratio.
    /// </summary>
    private float altezzaDesiderata;

    void Awake()
    {
        if (instance == null) 
        { 
            instance = this; 
        } 
        else 
        { 
            Destroy(gameObject); 
        }

        if (pannelloPrincipale != null) 
        {
            pannelloPrincipale.SetActive(false);
        }

        if (bottoneSfondo != null)
        {
            bottoneSfondo.onClick.RemoveAllListeners();
            bottoneSfondo.onClick.AddListener(OnSfondoClick); 
        }

        if (immaginePopup != null) 
        {
            altezzaDesiderata = immaginePopup.rectTransform.rect.height;
        }
    }

    public void MostraPopup(params Sprite[] immagini)
    {
        foreach (Sprite img in immagini)
        {
            codaImmagini.Enqueue(img);
        }

        // When the panel is already active, the new sprites wait behind the current one.
        if (!pannelloPrincipale.activeSelf)
        {
            MostraProssimo();
        }
    }

    private void MostraProssimo()
    {
        if (codaImmagini.Count > 0)
        {
            Sprite prossimaImmagine = codaImmagini.Dequeue();

            AdattaImmagineAlloSchermo(prossimaImmagine);

            pannelloPrincipale.SetActive(true);
            StartCoroutine(AnimazionePopIn());
        }
        else
        {
            pannelloPrincipale.SetActive(false);
        }
    }

    private void AdattaImmagineAlloSchermo(Sprite sprite)
    {
        immaginePopup.sprite = sprite; 

        if (sprite != null)
        {
            // E.g. a sprite 800 wide and 400 tall gives 2, so with a 300 height the image becomes
            // 600 by 300.
            float proporzione = sprite.bounds.size.x / sprite.bounds.size.y;
            
            float larghezzaCalcolata = altezzaDesiderata * proporzione;
            immaginePopup.rectTransform.sizeDelta = new Vector2(larghezzaCalcolata, altezzaDesiderata);
        }
    
        // Starting at zero scale lets AnimazionePopIn grow the image from nothing.
        immaginePopup.transform.localScale = Vector3.zero; 
    }

    public void OnSfondoClick()
    {
        if (inAnimazione) return;
        StartCoroutine(AnimazionePopOut());
    }

    IEnumerator AnimazionePopIn()
    {
        inAnimazione = true;
        float timer = 0f;
        Vector3 targetScale = Vector3.one;
        Vector3 overshootScale = targetScale * effettoElastico; 

        while (timer < durataAnimazione)
        {
            // Unscaled time keeps the animation running even when Time.timeScale is 0.
            timer += Time.unscaledDeltaTime; 
            float progresso = timer / durataAnimazione;
            
            // The sine eases out from 0 to effettoElastico. With the default 1.1 the image ends
            // this phase at 110% size, then settles to 1 over the next 0.1 s.
            float scala = Mathf.Lerp(0f, effettoElastico, Mathf.Sin(progresso * Mathf.PI * 0.5f)); 
            immaginePopup.transform.localScale = Vector3.one * scala;
            yield return null;
        }

        timer = 0f;
        while (timer < 0.1f) 
        {
            timer += Time.unscaledDeltaTime;
            immaginePopup.transform.localScale = Vector3.Lerp(overshootScale, targetScale, timer / 0.1f);
            yield return null;
        }
        
        immaginePopup.transform.localScale = targetScale; 
        inAnimazione = false;
    }

    IEnumerator AnimazionePopOut()
    {
        inAnimazione = true;
        float timer = 0f;

        while (timer < durataAnimazione * 0.8f) 
        {
            timer += Time.unscaledDeltaTime;
            float progresso = timer / (durataAnimazione * 0.8f);
            
            // Squaring progress makes the shrink start slow and speed up; with the default 0.3 s
            // it lasts 0.24 s.
            float scala = Mathf.Lerp(1f, 0f, progresso * progresso); 
            immaginePopup.transform.localScale = Vector3.one * scala;
            yield return null;
        }

        immaginePopup.transform.localScale = Vector3.zero;

        inAnimazione = false;
        // Chaining here shows the next queued sprite right after the previous one disappears.
        MostraProssimo();
    }
}
