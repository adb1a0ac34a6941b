using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlantSlot : MonoBehaviour
{
    [Header("Configurazione Slot")]
    [SerializeField] private TipoPianta mioTipo;
    [Header("Riferimenti Sprite (da collegare)")]
    [SerializeField] private GameObject spriteGenericoGO;
    [SerializeField] private SpriteRenderer spriteFruttoRenderer;
    [Header("Riferimenti UI (da collegare)")]
    [SerializeField] private RectTransform iconaAnimata;
    [SerializeField] private RectTransform destinazioneIcona;
    [SerializeField] private GameObject testoRaccogliGO;
    [SerializeField] private GameObject popupErroreCategoria;

    private SpriteRenderer spriteGenericoRenderer;
    private Coroutine animazioneRaccoltaCoroutine;
    private Coroutine popupCoroutine;
    private IngredienteData piantaAttuale;
    private Stato statoCorrente;
    private bool isLocked;
    private float timerCrescita;
    private static bool isAnyTransitionPlaying = false;
    private static List<PlantSlot> tuttiGliSlot = new List<PlantSlot>();

    private enum Stato
    {
        Libero = 0,
        InCrescita = 1,
        ProntoPerRaccolta = 2,
    }

    private void OnEnable()
    {
        // Registra questo slot quando viene attivato
        tuttiGliSlot.Add(this);
    }

    private void OnDisable()
    {
        // Deregistra questo slot quando viene disattivato
        tuttiGliSlot.Remove(this);
    }

    private void Awake()
    {
        // Cerca il SpriteRenderer nel figlio assegnato
        spriteGenericoRenderer = spriteGenericoGO.GetComponentInChildren<SpriteRenderer>();

        // Debug per scoprire se non lo trova
        if (spriteGenericoRenderer == null)
        {
            Debug.LogError("ERRORE: Nessun SpriteRenderer trovato nei figli di " + gameObject.name + "!");
        }
    }

    private void Start()
    {
        if (testoRaccogliGO != null)
        {
            testoRaccogliGO.SetActive(false);
        }
    }

    private void Update()
    {
        // La logica di crescita rimane qui
        if (statoCorrente == Stato.InCrescita)
        {
            timerCrescita += Time.deltaTime;
            // Progress runs from 0 to 1 over tempoCrescitaSecondi; with a 10 s plant, 4 s elapsed
            // gives 0.4, so the sprite sits 40% of the way from gray to white. A zero growth time
            // divides by zero here, but the >= check below still ripens the plant on the first
            // frame.
            float progresso = Mathf.Clamp01(timerCrescita / piantaAttuale.tempoCrescitaSecondi);

            // Diventa progressivamente più bianco
            spriteGenericoRenderer.color = Color.Lerp(Color.gray, Color.white, progresso);

            if (timerCrescita >= piantaAttuale.tempoCrescitaSecondi)
            {
                statoCorrente = Stato.ProntoPerRaccolta;
                // The shared flag is raised before the pop coroutine starts, so no slot can plant
                // while any slot is playing its ripening pop; TransizionePopScale clears it at the
                // end, or the harvest's flight does when the fruit is picked during the pop.
                isAnyTransitionPlaying = true;
                animazioneRaccoltaCoroutine = StartCoroutine(TransizionePopScale());
            }
        }
    }

    private void OnMouseDown()
    {
        // Controlla se gioco NON è attivo
        if (GameManager.instance == null || !GameManager.instance.isGameActive) { return; }
        // Clicks that land on a UI element over the slot are ignored, so pressing a button drawn
        // above a slot does not also plant or harvest.
        if (EventSystem.current.IsPointerOverGameObject()) { return; }
        if (isLocked) { return; }

        switch (statoCorrente)
        {
            case Stato.Libero:
                // Controlla se un'animazione è già in corso (Mostrando Errore o Animando)
                if (isAnyTransitionPlaying)
                {
                    Debug.Log("Attendi la fine dell'animazione in corso per fare altro.");
                    return;
                }
                if (SeedSelectionUI.instance != null) { SeedSelectionUI.instance.NascondiTestoIstruzioni(); }
                // This line dereferences SeedSelectionUI.instance without the null check used on
                // the line above.
                if (SeedSelectionUI.instance.HaSemeInMano())
                {
                    TentaDiPiantare(SeedSelectionUI.instance.GetSemeInMano());
                }
                break;

            case Stato.ProntoPerRaccolta:
                Raccogli();
                break;

            case Stato.InCrescita:
                Debug.Log("La pianta sta crescendo... mancano " + (piantaAttuale.tempoCrescitaSecondi - timerCrescita).ToString("F1") + " secondi.");
                break;
        }
    }
    private void TentaDiPiantare(IngredienteData seme)
    {
        // Prima di piantare, controlla la categoria
        if (seme.tipoPianta == mioTipo)
        {
            PiantaSeme(seme);
            // Pianta nello stesso tipo di slot, sblocca tutti gli slot
            SeedSelectionUI.instance.ConsumaSemeInMano();
            // A valid planting unlocks every slot, including those locked by an earlier category
            // error.
            UnlockAllSlots();
        }
        else
        {
            if (AudioManager.instance != null)
            {
                AudioManager.instance.PlayErrore();
            }

            // Errore: mostra il popup!
            foreach (var slot in tuttiGliSlot)
            {
                if (slot.popupCoroutine != null)
                {
                    slot.StopCoroutine(slot.popupCoroutine);
                    slot.popupCoroutine = null;
                }
            }
            // The mismatched slot locks itself inside MostraErroreCategoria and stays locked until
            // a valid seed is planted somewhere.
            popupCoroutine = StartCoroutine(MostraErroreCategoria());
        }
    }

    public void PiantaSeme(IngredienteData seme)
    {
        piantaAttuale = seme;
        statoCorrente = Stato.InCrescita;
        timerCrescita = 0f;
        spriteGenericoRenderer.color = Color.gray;

        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlaySemina();
        }
    }

    private void Raccogli()
    {
        if (testoRaccogliGO != null) { testoRaccogliGO.SetActive(false); }

        if (animazioneRaccoltaCoroutine != null)
        {
            // The ripening pop or the looping pulse must be stopped before the scale is reset
            // below, or it would keep rescaling the hidden fruit sprite.
            StopCoroutine(animazioneRaccoltaCoroutine);
        }

        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayRaccolta();
        }

        if (OrtoUIManager.instance != null)
        {
            // The counter goes up at once, but the item reaches the pantry inventory only when the
            // flying icon lands.
            OrtoUIManager.instance.IncrementaContatore(piantaAttuale.tipoConservazione);
        }
        // This blocks planting on every slot until the icon animation ends.
        isAnyTransitionPlaying = true; // Ora non può raccogliere di nuovo
        StartCoroutine(AnimazioneIconaVersoDispensa());

        // The slot becomes free now; the coroutine has already taken piantaAttuale for the icon
        // and the inventory add, and clears it at the end of the animation unless the slot has
        // been planted again in the meantime.
        statoCorrente = Stato.Libero;
        spriteFruttoRenderer.transform.localScale = Vector3.one; // Scala normale per il prossimo frutto
        spriteFruttoRenderer.gameObject.SetActive(false);
        spriteGenericoGO.SetActive(true);
        spriteGenericoRenderer.color = Color.white;
    }

    private IEnumerator AnimazioneIconaVersoDispensa()
    {
        // Il frutto raccolto, anche se lo slot viene ripiantato prima che l'icona arrivi
        IngredienteData raccolto = piantaAttuale;
        iconaAnimata.gameObject.SetActive(true);
        Image iconaImage = iconaAnimata.GetComponent<Image>();
        iconaImage.sprite = piantaAttuale.icona;

        // Porta l'icona davanti a tutto quando inizia
        iconaAnimata.SetAsLastSibling();

        // The start point takes the slot's world position but the destination's Z, so the icon
        // moves only in X and Y on the canvas plane.
        Vector3 startPosition = transform.position;
        // Imposta la Z dell'icona allo stesso valore della destinazione
        startPosition.z = destinazioneIcona.position.z;
        iconaAnimata.position = startPosition;

        Vector2 endPosition = destinazioneIcona.position;
        float durata = 0.7f;
        float tempoPassato = 0f;
        Color coloreIcona = Color.white;
        iconaImage.color = coloreIcona;

        while (tempoPassato < durata)
        {
            tempoPassato += Time.deltaTime;
            float t = tempoPassato / durata;

            // Movimento con rallentamento finale
            iconaAnimata.position = Vector3.Lerp(startPosition, new Vector3(endPosition.x, endPosition.y, startPosition.z), Mathf.Sin(t * Mathf.PI * 0.5f));

            // Dissolvenza (inizia a scomparire dopo la metà)
            if (t > 0.5f)
            {
                // Alpha falls linearly over the second half: t = 0.75 gives 0.5 and t = 1 gives 0.
                coloreIcona.a = 1f - (t - 0.5f) * 2f;
                iconaImage.color = coloreIcona;
            }
            yield return null;
        }

        iconaAnimata.gameObject.SetActive(false);
        iconaImage.color = Color.white; // Resetta alpha per il prossimo uso

        // Aggiungi ufficialmente l'ingrediente al "vero" inventario
        if (GameManager.instance != null)
        {
            // If GameManager is missing, the counter was already raised but nothing is added to
            // the inventory.
            GameManager.instance.inventarioDispensa.Add(raccolto);
        }

        // Prepara lo slot per essere usato di nuovo, se non è già stato ripiantato
        if (statoCorrente == Stato.Libero) piantaAttuale = null;

        // Clearing the shared flag here re-enables planting on every slot, not only this one.
        isAnyTransitionPlaying = false; // Ora può crescere un'altra pianta
        SeedSelectionUI.instance.ApriFinestra(true);
    }

    private IEnumerator TransizionePopScale()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayMaturazione();
        }

        // 1. Attiva l'altra foto colorata a scala ridotta
        if (testoRaccogliGO != null) { testoRaccogliGO.SetActive(true); }
        spriteGenericoGO.SetActive(false);
        spriteGenericoRenderer.color = Color.white;
        // The last entry of stadiCrescita is used as the ripe sprite, so the array must hold at
        // least one sprite.
        spriteFruttoRenderer.sprite = piantaAttuale.stadiCrescita[piantaAttuale.stadiCrescita.Length - 1];
        spriteFruttoRenderer.gameObject.SetActive(true);

        float durata = 0.4f; // Durata totale dell'effetto (veloce)
        float tempoPassato = 0f;

        Vector3 scalaIniziale = new Vector3(0.7f, 0.7f, 0.7f); // Inizia un po' più piccolo
        Vector3 scalaFinale = Vector3.one; // Scala normale
        Vector3 scalaOvershoot = scalaFinale * 1.1f; // Rimbalzo leggero verso l'alto

        // FASE 1: Da scala iniziale a Overshoot (più del 100%) - veloce
        float durataFase1 = durata * 0.7f;
        while (tempoPassato < durataFase1)
        {
            tempoPassato += Time.deltaTime;
            float t = tempoPassato / durataFase1;
            spriteFruttoRenderer.transform.localScale = Vector3.Lerp(scalaIniziale, scalaOvershoot, t);
            yield return null;
        }

        // FASE 2: Da Overshoot a Scala 1.0 (tornando indietro) - molto veloce
        float tempoFase2 = 0f;
        float durataFase2 = durata * 0.3f;
        while (tempoFase2 < durataFase2)
        {
            tempoFase2 += Time.deltaTime;
            float t2 = tempoFase2 / durataFase2;
            spriteFruttoRenderer.transform.localScale = Vector3.Lerp(scalaOvershoot, scalaFinale, t2);
            yield return null;
        }

        // Assicurati che finisca esattamente a scala 1
        spriteFruttoRenderer.transform.localScale = scalaFinale;
        // The flag is cleared before the pulse starts, since the pulse never ends on its own and
        // would otherwise block planting.
        isAnyTransitionPlaying = false;
        animazioneRaccoltaCoroutine = StartCoroutine(AnimazionePulsanteRaccolta());
    }

    private IEnumerator AnimazionePulsanteRaccolta()
    {
        // Each half of the beat takes 0.75 s. SmoothStep eases both ends so the 1.00 to 1.05 scale
        // change has no visible jerk at the turning points.
        float durataCiclo = 1.5f; // Tempo per un "battito" completo
        Vector3 scalaNormale = Vector3.one;
        Vector3 scalaGrande = Vector3.one * 1.05f; // Aumenta del 5%

        // This loop is only stopped by StopCoroutine in Raccogli, or when the object is disabled.
        while (true) // Questo loop gira all'infinito e viene fermato da StopCoroutine
        {
            // Fase 1: Ingrandisce (da normale a grande)
            float tempoPassato = 0f;
            while (tempoPassato < durataCiclo / 2f)
            {
                tempoPassato += Time.deltaTime;
                // Usiamo SmoothStep per un'animazione più morbida alle estremità
                float t = Mathf.SmoothStep(0f, 1f, tempoPassato / (durataCiclo / 2f));
                spriteFruttoRenderer.transform.localScale = Vector3.Lerp(scalaNormale, scalaGrande, t);
                yield return null;
            }

            // Fase 2: Rimpicciolisce (da grande a normale)
            tempoPassato = 0f;
            while (tempoPassato < durataCiclo / 2f)
            {
                tempoPassato += Time.deltaTime;
                float t = Mathf.SmoothStep(0f, 1f, tempoPassato / (durataCiclo / 2f));
                spriteFruttoRenderer.transform.localScale = Vector3.Lerp(scalaGrande, scalaNormale, t);
                yield return null;
            }
        }
    }

    private IEnumerator MostraErroreCategoria()
    {
        // Blocca lo slot
        isLocked = true;
        // Rendilo grigio per indicare che è bloccato
        spriteGenericoRenderer.color = Color.gray;

        // Posiziona e mostra il popup
        Vector3 posizioneFinale = transform.position;
        // The popup keeps its own Z and only takes the slot's X and Y.
        posizioneFinale.z = popupErroreCategoria.transform.position.z;
        popupErroreCategoria.transform.position = posizioneFinale;
        popupErroreCategoria.SetActive(true);
        yield return new WaitForSeconds(5f);
        popupErroreCategoria.SetActive(false);
        popupCoroutine = null;
        // Non sblocco automatico, lo slot rimane bloccato fino a quando non viene piantato qualcosa di valido
    }

    public void UnlockSlot()
    {
        // This also resets the color to white on slots that are free, while slots still growing
        // get their color overwritten by Update on the next frame.
        isLocked = false;
        spriteGenericoRenderer.color = Color.white;

        // Se c'era un popup in corso, lo interrompo e lo nascondo
        if (popupCoroutine != null)
        {
            StopCoroutine(popupCoroutine);
            popupCoroutine = null;
            // The popup is hidden only when a coroutine was still running; after the 5 s it has
            // already hidden itself.
            popupErroreCategoria.SetActive(false);
        }
    }

    public static void UnlockAllSlots()
    {
        // Per ogni slot nella lista, richiama il suo metodo di sblocco
        foreach (var slot in tuttiGliSlot)
        {
            // The list holds only enabled slots, because OnEnable and OnDisable register and
            // remove them.
            slot.UnlockSlot();
        }
    }

    public TipoPianta GetTipoSlot()
    {
        return mioTipo;
    }
}
