/*
 * Drives the garden's seed picker window. The player opens it and picks a category, which fills
 * the grid with growable seeds of that group, then selects a seed to read its description and
 * confirms. Confirmation checks storage space through OrtoUIManager first and then the season
 * against GameManager. A seed that passes both becomes the seed in hand, which is read and cleared
 * through GetSemeInMano and ConsumaSemeInMano. An out-of-season seed can instead be added to the
 * pantry as a packaged copy, with a flying-icon animation. semeSelezionatoNellaUI is the seed
 * shown in the panel and is what the plant and add-to-pantry actions use.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Linq;

public class SeedSelectionUI : MonoBehaviour
{
    public static SeedSelectionUI instance;

    [Header("Riferimenti UI Generali")]
    [SerializeField] private GameObject finestraCornice;
    [SerializeField] private GameObject testoOrtoIstruzione;
    private Coroutine animazioneTestoCoroutine;

    [Header("UI Griglia Semi")]
    [SerializeField] private Transform contentParent;
    [SerializeField] private GameObject seedButtonPrefab;
    [SerializeField] private TextMeshProUGUI titoloCategoriaText;

    [Header("UI Sezione Destra (Info & Avvisi)")]
    [SerializeField] private GameObject pannelloInfoSeme;
    [SerializeField] private GameObject avvisoStagioneContenitore;
    [SerializeField] private GameObject gruppoConfermaAggiungi;
    [SerializeField] private Button pulsantePianta;

    [Header("Componenti Interni del Pannello Info")]
    [SerializeField] private TextMeshProUGUI nomeInfoText;
    [SerializeField] private TextMeshProUGUI descrizioneTextScrollable;

    [Header("Riferimenti Animazione Dispensa")]
    [SerializeField] private RectTransform iconaAnimata;
    [SerializeField] private RectTransform destinazioneIcona;

    [Header("Data")]
    [SerializeField] private List<IngredienteData> tuttiIsemiDisponibili;

    [Header("Riferimenti Popup Spazio Esaurito")]
    [SerializeField] private GameObject popupSpazio;
    [SerializeField] private GameObject scrittaDispensa;
    [SerializeField] private GameObject scrittaFrigo;

    private IngredienteData semeInMano;
    private IngredienteData semeSelezionatoNellaUI;

    void Awake() { instance = this; }

    void Start()
    {
        if (finestraCornice != null) finestraCornice.SetActive(false);

        if (testoOrtoIstruzione != null) 
        {
            testoOrtoIstruzione.SetActive(false);
            testoOrtoIstruzione.transform.localScale = Vector3.zero;
        }
    }

    public IngredienteData GetSemeInMano() { return semeInMano; }
    public void ConsumaSemeInMano() { semeInMano = null; }
    public bool HaSemeInMano() { return semeInMano != null; }

    public void NascondiTestoIstruzioni()
    {
        GestisciAnimazioneTestoOrto(false);
    }

    

    public void ApriFinestra(bool pulisciFiltro = true)
    {
        // Opening always drops the previous selection and any seed in hand, so a seed picked
        // earlier can't be planted after reopening.
        semeSelezionatoNellaUI = null;
        semeInMano = null;
        NascondiTestoIstruzioni(); // Uso della funzione dedicata
    

        // With pulisciFiltro false, the last category's grid and title stay, and the panel shows
        // the after-category prompt instead of the welcome text.
        if (pulisciFiltro)
        {
            SvuotaGrigliaSemi();
            if (titoloCategoriaText != null) titoloCategoriaText.text = "";
        }

        AggiornaPannelloInfo(null, !pulisciFiltro);

        if (finestraCornice != null) finestraCornice.SetActive(true);
    }

    public void ChiudiFinestra()
    {
        if (finestraCornice != null) finestraCornice.SetActive(false);
    }

    void SvuotaGrigliaSemi()
    {
        foreach (Transform child in contentParent) Destroy(child.gameObject);
    }

    void PopolaGrigliaSemi(FiltroOrto filtro)
    {
        SvuotaGrigliaSemi();
        // Only seeds flagged coltivabile that match the chosen group are listed; if none match,
        // the grid stays empty.
        var semiFiltrati = tuttiIsemiDisponibili
            .Where(s => s.coltivabile && s.filtroOrto == filtro)
            .ToList();

        foreach (var seme in semiFiltrati)
        {
            GameObject buttonObj = Instantiate(seedButtonPrefab, contentParent);
            buttonObj.GetComponent<Image>().sprite = seme.icona;
            // The lambda captures this iteration's seme, so each button opens its own seed in the
            // info panel.
            buttonObj.GetComponent<Button>().onClick.AddListener(() => AggiornaPannelloInfo(seme));
        }
    }

    public void FiltraPerFrutta() {  FiltraPerCategoria(FiltroOrto.Frutta);}
    public void FiltraPerVerdura() { FiltraPerCategoria(FiltroOrto.Verdura);}
    public void FiltraPerLegumi() { FiltraPerCategoria(FiltroOrto.Legumi);}
    public void FiltraPerOrtaggi() { FiltraPerCategoria(FiltroOrto.Ortaggi); }

    void FiltraPerCategoria(FiltroOrto filtro)
    {
        if (titoloCategoriaText != null) titoloCategoriaText.text = filtro.ToString().ToUpper();
        PopolaGrigliaSemi(filtro);
        AggiornaPannelloInfo(null, true);
    }

    void AggiornaPannelloInfo(IngredienteData seme, bool categoriaAppenaCambiata = false)
    {
        // Every call resets the right side to a base state: info panel on, season warning and
        // add-to-pantry group off, and the plant button shown only when a seed is given. The texts
        // then follow three cases. A seed shows its name and identity card, null right after a
        // category change shows the pick-a-seed prompt, and plain null shows the welcome.
        semeSelezionatoNellaUI = seme;
        pannelloInfoSeme.SetActive(true);
        avvisoStagioneContenitore.SetActive(false);
        gruppoConfermaAggiungi.SetActive(false);
        pulsantePianta.gameObject.SetActive(seme != null);

        if (seme != null)
        {
            nomeInfoText.text = seme.nomeIngrediente;
            descrizioneTextScrollable.text = seme.cartaIdentitaSeme;
        }
        else if (categoriaAppenaCambiata)
        {
            nomeInfoText.text = "Ottima scelta!";
            descrizioneTextScrollable.text = "Ora scegli un alimento da piantare.";
        }
        else
        {
            nomeInfoText.text = "Benvenuto nell'orto!";
            descrizioneTextScrollable.text = "Seleziona uno dei quattro gruppi di alimenti a sinistra.";
        }
    }

    public void SelezionaSemePerPiantare()
    {
        // Nothing happens until a seed has been selected in the grid.
        if (semeSelezionatoNellaUI == null) return;

        // The space check runs first and is skipped entirely when no OrtoUIManager exists. A full
        // storage blocks both planting and the packaged pantry option.
        if (OrtoUIManager.instance != null && !OrtoUIManager.instance.C_e_Spazio(semeSelezionatoNellaUI.tipoConservazione)) 
        {
            popupSpazio.SetActive(true); // Attiviamo il popup
            
            // Identifichiamo la categoria esatta e mostriamo la scritta coordinata
            if (semeSelezionatoNellaUI.tipoConservazione == TipoConservazione.Scaffale)
            {
                // Scaffale storage shows the pantry message, and any other kind shows the fridge
                // one.
                scrittaDispensa.SetActive(true);
                scrittaFrigo.SetActive(false);
            }
            else // Se è Refrigerata
            {
                scrittaDispensa.SetActive(false);
                scrittaFrigo.SetActive(true);
            }

            Debug.Log($"Spazio esaurito per la categoria {semeSelezionatoNellaUI.tipoConservazione}!");

            // --- PARTE AUDIO ---
            if (AudioManager.instance != null) AudioManager.instance.PlayErrore();
            
            return; // Blocchiamo la piantagione
        }

        // A seed that is out of season can't be planted now, so the panel switches to offering it
        // as a packaged pantry item.
        if (semeSelezionatoNellaUI.stagioneIdeale != GameManager.instance.stagioneCorrente)
        {
            if (AudioManager.instance != null) AudioManager.instance.PlayErrore();
            MostraOpzioneAggiungiDispensa();
            return;
        }

        // The seed stays in hand for GetSemeInMano until ConsumaSemeInMano clears it; the
        // instruction text then scales in.
        semeInMano = semeSelezionatoNellaUI;
        ChiudiFinestra();
        GestisciAnimazioneTestoOrto(true);
    }

    void MostraOpzioneAggiungiDispensa()
    {
        pannelloInfoSeme.SetActive(false);
        avvisoStagioneContenitore.SetActive(true);
        gruppoConfermaAggiungi.SetActive(true);
        pulsantePianta.gameObject.SetActive(false);
    }

    public void AggiungiComeConfezionato()
    {
        // The coroutine runs up to its first yield before ChiudiFinestra, so the pantry entry and
        // counter are updated before the window closes.
        StartCoroutine(AnimazioneIconaConfezionata(semeSelezionatoNellaUI));
        ChiudiFinestra();
    }

    public void AnnullaAggiunta()
    {
        AggiornaPannelloInfo(semeSelezionatoNellaUI, false);
    }

    private System.Collections.IEnumerator AnimazioneIconaConfezionata(IngredienteData ingredienteDaAnimare)
    {
        // Cloning leaves the shared data object untouched, so only the pantry copy is marked
        // packaged and renamed with the _Confezionato suffix.
        IngredienteData nuovoIngredienteConfezionato = Instantiate(ingredienteDaAnimare);
        nuovoIngredienteConfezionato.name = ingredienteDaAnimare.name + "_Confezionato";
        nuovoIngredienteConfezionato.èConfezionato = true;

        GameManager.instance.inventarioDispensa.Add(nuovoIngredienteConfezionato);
        if (OrtoUIManager.instance != null)
        {
            OrtoUIManager.instance.IncrementaContatore(ingredienteDaAnimare.tipoConservazione);
        }
        iconaAnimata.gameObject.SetActive(true);
        Image iconaImage = iconaAnimata.GetComponent<Image>();
        iconaImage.sprite = ingredienteDaAnimare.iconaDispensa;
        
        Vector2 startPosition = pulsantePianta.transform.position;
        iconaAnimata.position = startPosition;
        Vector2 endPosition = destinazioneIcona.position;
        float durata = 0.7f;
        float tempoPassato = 0f;
        Color coloreIcona = Color.white;
        // Over 0.7 s the icon moves linearly from the plant button to destinazioneIcona and fades
        // during the second half. At perc 0.75, alpha is 1 - 0.25 * 2 = 0.5, and it reaches 0 at
        // the end.
        while (tempoPassato < durata)
        {
            tempoPassato += Time.deltaTime;
            float perc = tempoPassato / durata;
            iconaAnimata.position = Vector2.Lerp(startPosition, endPosition, perc);
            if (perc > 0.5f) 
            {
                coloreIcona.a = 1 - (perc - 0.5f) * 2;
                iconaImage.color = coloreIcona;
            }
            yield return null;
        }
        iconaAnimata.gameObject.SetActive(false);
        iconaImage.color = Color.white;
        ApriFinestra(true);
    }

    void GestisciAnimazioneTestoOrto(bool mostrare)
    {
        if (testoOrtoIstruzione == null) return;
        // Stopping the running routine keeps two animations from fighting over the scale. The new
        // one starts from the current scale, so reversing midway is smooth.
        if (animazioneTestoCoroutine != null) StopCoroutine(animazioneTestoCoroutine);
        animazioneTestoCoroutine = StartCoroutine(AnimaTestoOrtoRoutine(mostrare));
    }

    System.Collections.IEnumerator AnimaTestoOrtoRoutine(bool mostrare)
    {
        float durata = 0.3f; 
        float tempo = 0f;
        Vector3 scalaIniziale = testoOrtoIstruzione.transform.localScale;
        Vector3 scalaTarget = mostrare ? Vector3.one : Vector3.zero;
        if (mostrare) testoOrtoIstruzione.SetActive(true);
        while (tempo < durata)
        {
            tempo += Time.deltaTime;
            float percentuale = tempo / durata;
            
            if (mostrare)
            {
                // Showing eases out on a quarter sine up to a 1.1 overshoot, then settles to 1
                // over the last fifth. At percentuale 0.9 the target scale is Lerp(1.1, 1, 0.5) =
                // 1.05.
                float variazioneScala = Mathf.Lerp(0f, 1.1f, Mathf.Sin(percentuale * Mathf.PI * 0.5f));
                if (percentuale > 0.8f) variazioneScala = Mathf.Lerp(1.1f, 1f, (percentuale - 0.8f) / 0.2f);
                testoOrtoIstruzione.transform.localScale = Vector3.Lerp(scalaIniziale, Vector3.one * variazioneScala, percentuale);
            }
            else
            {
                // Hiding uses percentuale squared, so it starts slowly and speeds up toward zero.
                testoOrtoIstruzione.transform.localScale = Vector3.Lerp(scalaIniziale, scalaTarget, percentuale * percentuale);
            }
            yield return null;
        }
        // The loop ends at whatever fraction the last frame reached, so the exact target is set
        // afterwards. The object is turned off only after it has shrunk.
        testoOrtoIstruzione.transform.localScale = scalaTarget;
        if (!mostrare) testoOrtoIstruzione.SetActive(false);
    }
}
