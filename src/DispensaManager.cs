/*
 * Runs a pantry scene in two phases: an intro where the player picks shelf or fridge, and then
 * play. During play, Organizzazione lets the player fill and empty slots, and Selezione lets them
 * pick ingredients into a paged list, up to a limit. Slots are filled from the GameManager
 * inventory plus a base list, split by storage type, and DispensaSlot components call back through
 * the static instance to add, remove, select or deselect. The added-ingredient count and the
 * chosen list are kept on GameManager, so coming back from the meal scene makes Start rebuild
 * Selezione directly. ImpostaModalita applies every mode switch: it moves the environments, clears
 * or shows the list, and refreshes each slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;

public class DispensaManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; slots read modalitaCorrente and call back through it, so it must be set
    /// before any slot is clicked.
    /// </summary>
    public static DispensaManager instance;

    [Header("Regole di Gioco")]
    [SerializeField] private int maxIngredientiSelezionabili = 10;
    /// <summary>
    /// Number of added ingredients needed before the button that moves to Selezione becomes
    /// interactable; it is compared with ingredientiAggiuntiContatore on entering Organizzazione,
    /// on each addition and on each removal.
    /// </summary>
    [SerializeField] private int minIngredientiDaAggiungere = 3;

    public enum ModalitaDispensa { Organizzazione, Selezione }

    [Header("Gruppi di Stato")]
    [SerializeField] private GameObject statoIntroOggetti;
    [SerializeField] private GameObject pannelloIntroUI;
    [SerializeField] private GameObject statoGiocoOggetti;
    [SerializeField] private GameObject statoGiocoUI;

    [Header("Ambienti di Gioco")]
    [SerializeField] private GameObject ambienteScaffale;
    [SerializeField] private GameObject ambienteFrigo;

    [SerializeField] private Button pulsanteCambiaAmbiente;
    [SerializeField] private Button pulsantePaginaIndietro;
    [SerializeField] private Button pulsantePaginaAvanti;
    /// <summary>
    /// Zero-based page of the selection list; with elementiPerPagina = 7, page 1 shows entries 7 to
    /// 13.
    /// </summary>
    private int paginaCorrente = 0;

    [Header("Liste Dati")]
    [SerializeField] private List<IngredienteData> ingredientiBase;
    [SerializeField] private List<DispensaSlot> slotScaffale;
    [SerializeField] private List<DispensaSlot> slotFrigo;

    [Header("Riferimenti UI di Gioco")]
    [SerializeField] private GameObject listaItemPrefab;
    [SerializeField] private Transform contenitoreLista;
    [SerializeField] private TextMeshProUGUI contatoreIngredientiText;
    [SerializeField] private Button pulsanteFase3;
    [SerializeField] private GameObject foglioLista;
    [SerializeField] private Button pulsantePassaASelezione;
    [SerializeField][Header("Paginazione Lista")] private int elementiPerPagina = 7;

    [Header("Grafica Pulsante Ambiente")]
    [SerializeField] private Sprite spriteVediFrigo;
    [SerializeField] private Sprite spriteVediDispensa;

    public ModalitaDispensa modalitaCorrente { get; private set; }
    /// <summary>
    /// Ingredients picked in Selezione, in pick order; cleared on each entry into Organizzazione
    /// and handed to GameManager when leaving for the meal.
    /// </summary>
    private List<IngredienteData> ingredientiSelezionati = new List<IngredienteData>();

    // --- Stato interno ---
    private int ingredientiAggiuntiContatore = 0;

    // Posizioni iniziali memorizzate in Start()
    // Corrispondono alla modalità Organizzazione; in Selezione gli ambienti vengono spostati a sinistra
    private Vector3 posInizialeScaffale;
    private Vector3 posInizialeFrigo;

    [Header("Transizioni")]
    [SerializeField] private Transition_Manager transitionManager;

    [Header("Animator")]
    [SerializeField] private Animator animatorDispensa;
    [SerializeField] private Animator animatorLista;

    [Header("Popup Conferma")]
    [SerializeField] private GameObject popupConferma;

    // =========================================================
    //                       INIZIALIZZAZIONE
    // =========================================================

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Positions are captured before anything else, because ImpostaModalita places the environments
    /// relative to them; otherwise they would still hold the default zero vector.
    /// </summary>
    void Start()
    {
        // Memorizziamo le posizioni iniziali (il valore attuale nell'Inspector corrisponde alla modalità Organizzazione)
        if (ambienteScaffale != null) posInizialeScaffale = ambienteScaffale.transform.position;
        if (ambienteFrigo != null) posInizialeFrigo = ambienteFrigo.transform.position;

        if (pulsantePaginaIndietro != null)
            pulsantePaginaIndietro.onClick.AddListener(PaginaIndietro);
        if (pulsantePaginaAvanti != null)
            pulsantePaginaAvanti.onClick.AddListener(PaginaAvanti);

        // Ritorno da Pasto
        if (GameManager.instance != null && GameManager.instance.ritornoDaPasto)
        {
            // Cleared at once, so the flag affects only this one load of the scene.
            GameManager.instance.ritornoDaPasto = false;

            animatorDispensa.SetBool("ritornoDaPasto", true);
            animatorLista.SetBool("ritornoDaPasto", true);

            statoIntroOggetti.SetActive(false);
            pannelloIntroUI.SetActive(false);

            if (statoGiocoOggetti != null) statoGiocoOggetti.SetActive(true);
            if (statoGiocoUI != null) statoGiocoUI.SetActive(true);

            // The chosen list is rebuilt as a new List, so later edits here do not change the list
            // held by GameManager.
            ingredientiAggiuntiContatore = GameManager.instance.ingredientiExtraInseriti;
            ingredientiSelezionati = new List<IngredienteData>(GameManager.instance.ingredientiSceltiPerPasto);

            // Slots must be filled before marking, since SincronizzaStatoVisivoSlot only greys
            // occupied slots whose ingredient is in the restored list; the Selezione switch that
            // follows keeps both the list and those marks.
            PopolaDispensa();
            SincronizzaStatoVisivoSlot();

            // Impostiamo subito la modalità Selezione.
            ImpostaModalita(ModalitaDispensa.Selezione);

            // Entriamo in Selezione mostrando lo Scaffale
            ambienteScaffale.SetActive(true);
            ambienteFrigo.SetActive(false);
            AggiornaGraficaPulsante(true);

            
            // Le posizioni X sono già corrette grazie alla chiamata diretta a ImpostaModalita
            return;
        }

        // Intro normale
        statoIntroOggetti.SetActive(true);
        // Normal entry shows only the intro; play starts when MostraScaffale or MostraFrigo calls
        // PassaAlGioco.
        pannelloIntroUI.SetActive(true);
        if (statoGiocoOggetti != null) statoGiocoOggetti.SetActive(false);
        if (statoGiocoUI != null) statoGiocoUI.SetActive(false);
    }


    /// <summary>
    /// Removes the first matching entry, then steps back a page if the current one no longer
    /// exists. Example: with 7 per page and 8 entries, viewing page 1 and removing one leaves 7,
    /// CeilToInt(1.0) = 1 page, so page 1 becomes page 0. If the ingredient is not listed, nothing
    /// happens, not even a sound.
    /// </summary>
    public void DeselezionaIngrediente(IngredienteData ingrediente)
    {
        if (ingredientiSelezionati.Contains(ingrediente))
        {
            ingredientiSelezionati.Remove(ingrediente);

            // Aggiorniamo la pagina corrente se necessario
            int nuoveTotPagine = Mathf.CeilToInt(ingredientiSelezionati.Count / (float)elementiPerPagina);
            if (paginaCorrente >= nuoveTotPagine && paginaCorrente > 0)
            {
                paginaCorrente--;
            }

            AggiornaVistaLista(); // Aggiorniamo la lista a destra
            AggiornaContatore();  // Aggiorniamo il contatore X / 10

            if (AudioManager.instance != null)
                AudioManager.instance.PlayRemove();

            Debug.Log("Rimosso " + ingrediente.nomeIngrediente + " dalla lista del menù.");
        }
    }

    /// <summary>
    /// Greys every occupied shelf or fridge slot whose ingredient is in the selection list; if the
    /// same ingredient fills two slots, both are marked.
    /// </summary>
    private void SincronizzaStatoVisivoSlot()
    {
        foreach (var s in slotScaffale)
        {
            if (s != null && s.IsOccupied && ingredientiSelezionati.Contains(s.GetIngrediente()))
                s.MarcaComeSelezionato();
        }
        foreach (var s in slotFrigo)
        {
            if (s != null && s.IsOccupied && ingredientiSelezionati.Contains(s.GetIngrediente()))
                s.MarcaComeSelezionato();
        }
    }

    /// <summary>
    /// Leaves the intro and always starts in Organizzazione, which clears any selection. The slots
    /// are then filled, and the chosen environment is shown. ImpostaModalita runs before
    /// PopolaDispensa, so its overlay refresh sees the old slot contents; the Svuota and
    /// Inizializza calls that follow set the '+' overlay themselves.
    /// </summary>
    private void PassaAlGioco(bool mostraScaffale)
    {
        statoIntroOggetti.SetActive(false);
        pannelloIntroUI.SetActive(false);

        if (statoGiocoOggetti != null) statoGiocoOggetti.SetActive(true);
        if (statoGiocoUI != null) statoGiocoUI.SetActive(true);

        // Carica il contatore di ingredienti già inseriti (da sessioni precedenti della dispensa)
        if (GameManager.instance != null)
            ingredientiAggiuntiContatore = GameManager.instance.ingredientiExtraInseriti;

        ImpostaModalita(ModalitaDispensa.Organizzazione);
        PopolaDispensa();

        ambienteScaffale.SetActive(mostraScaffale);
        ambienteFrigo.SetActive(!mostraScaffale);
        AggiornaGraficaPulsante(mostraScaffale);

        // Inizializzazione Tutorial Dispensa
        if (GameManager.instance != null && !GameManager.instance.HaGiaVistoTutorial(TUTORIAL_DISPENSA_ID))
        {
            // controllo safe in caso l'array sia stato dimenticato nell'inspector
            if (immagineTutorialDispensa != null && immagineTutorialDispensa.Length > 0)
            {
                PopupManager.instance.MostraPopup(immagineTutorialDispensa);
            }
            // Marked as seen whether or not any images were set, so the check above skips the
            // tutorial on later entries.
            GameManager.instance.SegnaTutorialComeVisto(TUTORIAL_DISPENSA_ID);
        }
    }

    /// <summary>
    /// Sets the mode and every side effect of it. Organizzazione hides the list, restores the
    /// Inspector positions, and clears the selection along with each slot's grey marking. Selezione
    /// shows the list from page 0, refreshes the counter and buttons, and shifts the shelf 1.0 and
    /// the fridge 2.6 units left of their stored X.
    /// </summary>
    public void ImpostaModalita(ModalitaDispensa nuovaModalita)
    {
        modalitaCorrente = nuovaModalita;

        if (modalitaCorrente == ModalitaDispensa.Organizzazione)
        {
            animatorLista.SetTrigger("Scompare");
            animatorDispensa.SetTrigger("Scompare");

            // UI: nascondi lista, mostra pulsante "Passa alla selezione"
            pulsantePassaASelezione.gameObject.SetActive(true);
            // Il bottone è abilitato solo se il limite minimo di ingredienti inseriti è raggiunto (dal precedente ciclo in dispensa)
            pulsantePassaASelezione.interactable = ingredientiAggiuntiContatore >= minIngredientiDaAggiungere;
            if (pulsanteFase3 != null) pulsanteFase3.gameObject.SetActive(false);

            // Ritorno alla posizione iniziale (Inspector)
            if (ambienteScaffale != null)
                ambienteScaffale.transform.position = posInizialeScaffale;
            if (ambienteFrigo != null)
                ambienteFrigo.transform.position = posInizialeFrigo;

            // Reset selezioni e stato visivo slot
            ingredientiSelezionati.Clear();
            foreach (var s in slotScaffale)
                if (s != null) s.ResetSelezione();
            foreach (var s in slotFrigo)
                if (s != null) s.ResetSelezione();
        }
        else // Selezione
        {
            animatorLista.SetTrigger("Compare");
            animatorDispensa.SetTrigger("Compare");

            pulsantePassaASelezione.gameObject.SetActive(false);
            if (pulsanteFase3 != null) pulsanteFase3.gameObject.SetActive(true);
            if (contatoreIngredientiText != null) contatoreIngredientiText.gameObject.SetActive(true);

            // Selection always reopens on the first page, even when the list carries over from the
            // meal scene.
            paginaCorrente = 0;
            AggiornaVistaLista();
            AggiornaContatore();
            if (pulsanteFase3 != null)
                pulsanteFase3.interactable = ingredientiSelezionati.Count > 0;

            // Spostamento a sinistra rispetto alla posizione iniziale
            if (ambienteScaffale != null)
                SpostaAmbiente(ambienteScaffale, posInizialeScaffale.x - 1.0f);
            // Targets are absolute X values computed from the stored start, so repeated entries
            // into Selezione do not drift further left.
            if (ambienteFrigo != null)
                SpostaAmbiente(ambienteFrigo, posInizialeFrigo.x - 2.6f);
        }

        // Runs in both modes, after the resets above, so the '+' overlay matches the new mode:
        // only empty slots show it in Organizzazione, and no slot shows it in Selezione.
        AggiornaTuttiGliSlot();
    }

    // è agganciata al pulsante dell'interfaccia.
    public void AzionePulsanteIndietro()
    {
        // In Selezione, back only opens the confirmation popup; TornaAdOrganizzaDispensa performs
        // the switch and closes it.
        if (modalitaCorrente == ModalitaDispensa.Selezione)
        {
            popupConferma.SetActive(true);
            return;
        }

        if (modalitaCorrente == ModalitaDispensa.Organizzazione && GameManager.instance != null)
        {
            GameManager.instance.ritornoDaDispensa = true;
            if (transitionManager != null)
            {
                // With a transition manager, the scene load runs as its callback; without one, the
                // scene loads at once. Without a GameManager, back does nothing in Organizzazione.
                transitionManager.PlayTransition(() => GameManager.instance.VaiAllaScena("Orto"));
            }
            else
            {
                GameManager.instance.VaiAllaScena("Orto");
            }
        }
    }

    /// <summary>
    /// Going back to Organizzazione through ImpostaModalita clears the selection list, so
    /// confirming discards the picks made so far.
    /// </summary>
    public void TornaAdOrganizzaDispensa()
    {
        ImpostaModalita(ModalitaDispensa.Organizzazione);

        if (AudioManager.instance != null)
            AudioManager.instance.PlayClick();
        popupConferma.SetActive(false);
    }

    /// <summary>
    /// Counts one added ingredient and mirrors the total to GameManager at once, where PassaAlGioco
    /// and Start reload it. This method can only enable the button; NotificaRimozioneIngrediente is
    /// where it can be disabled again.
    /// </summary>
    public void RegistraNuovoIngrediente()
    {
        ingredientiAggiuntiContatore++;

        // Salva il contatore nel GameManager per persistenza tra sessioni
        if (GameManager.instance != null)
            GameManager.instance.ingredientiExtraInseriti = ingredientiAggiuntiContatore;

        // Sblocca il pulsante avanzamento se abbiamo raggiunto il limite minimo
        if (modalitaCorrente == ModalitaDispensa.Organizzazione && pulsantePassaASelezione != null)
        {
            if (ingredientiAggiuntiContatore >= minIngredientiDaAggiungere)
                pulsantePassaASelezione.interactable = true;
        }
    }

    /// <summary>
    /// Acts only when a GameManager exists; otherwise nothing changes, including the button. Remove
    /// drops a single occurrence, so an ingredient listed twice keeps its other entry. Example:
    /// with a minimum of 3 and a count of 3, removing an inventory item leaves 2 and makes the
    /// Selezione button non-interactable.
    /// </summary>
    public void NotificaRimozioneIngrediente(IngredienteData ingrediente)
    {
        if (GameManager.instance == null)
            return;

        if (GameManager.instance.inventarioDispensa.Contains(ingrediente))
        {
            GameManager.instance.inventarioDispensa.Remove(ingrediente);
            Debug.Log("Rimosso " + ingrediente.nomeIngrediente + " dall'inventario globale.");
            // Only inventory items can have been counted, and the counter never goes below zero;
            // base items are removed without touching it.
            if (ingredientiAggiuntiContatore > 0)
            {
                ingredientiAggiuntiContatore--;
                GameManager.instance.ingredientiExtraInseriti = ingredientiAggiuntiContatore;
            }
        }

        // Ri-valuta l'abilitazione del pulsante se ora siamo tornati sotto soglia
        if (modalitaCorrente == ModalitaDispensa.Organizzazione && pulsantePassaASelezione != null)
            pulsantePassaASelezione.interactable = ingredientiAggiuntiContatore >= minIngredientiDaAggiungere;
    }

    // =========================================================
    //               ANIMAZIONE AMBIENTE
    // =========================================================

    // Sposta istantaneamente la posizione X dell'ambiente
    private void SpostaAmbiente(GameObject ambiente, float targetX)
    {
        // Only X changes; Y and Z keep their current values.
        if (ambiente == null) return;
        Vector3 p = ambiente.transform.position;
        p.x = targetX;
        ambiente.transform.position = p;
    }

    // =========================================================
    //               AGGIORNAMENTO VISUAL SLOT
    // =========================================================

    private void AggiornaTuttiGliSlot()
    {
        foreach (var s in slotScaffale)
            if (s != null) s.AggiornaVisualePerModalita(modalitaCorrente);
        foreach (var s in slotFrigo)
            if (s != null) s.AggiornaVisualePerModalita(modalitaCorrente);
    }

    /// <summary>
    /// Builds the full stock with inventory items first and base items after, then splits it by
    /// storage type. Shelf items fill shelf slots in that order, and fridge items go through zone
    /// placement. Inventory items therefore take the earlier shelf slots, and base items are the
    /// first left out when there are more items than slots.
    /// </summary>
    private void PopolaDispensa()
    {
        List<IngredienteData> tuttiGliIngredienti = new List<IngredienteData>();
        if (GameManager.instance != null)
            tuttiGliIngredienti.AddRange(GameManager.instance.inventarioDispensa);

        tuttiGliIngredienti.AddRange(ingredientiBase);

        PopolaSetDiSlot(slotScaffale, tuttiGliIngredienti.Where(x => x.tipoConservazione == TipoConservazione.Scaffale).ToList());
        PopolaFrigoIntelligente(tuttiGliIngredienti.Where(x => x.tipoConservazione == TipoConservazione.Frigorifero).ToList());
    }

    /// <summary>
    /// Empties every slot, then gives slot i item i. Slots past the item count stay empty, and
    /// items past the slot count are not shown: 5 slots and 7 items leave the last two out.
    /// </summary>
    private void PopolaSetDiSlot(List<DispensaSlot> slots, List<IngredienteData> ingredienti)
    {
        foreach (var s in slots)
            s.Svuota(this);
        for (int i = 0; i < slots.Count; i++)
        {
            if (i < ingredienti.Count)
                slots[i].Inizializza(ingredienti[i], this);
        }
    }

    /// <summary>
    /// Puts each fridge item in the first free slot of its zonaFrigo zone, otherwise in the first
    /// free slot anywhere, otherwise nowhere. Order matters: an earlier item that overflows into
    /// another zone can take the slot a later item of that zone needed, pushing that one elsewhere.
    /// </summary>
    private void PopolaFrigoIntelligente(List<IngredienteData> ingredienti)
    {
        foreach (var s in slotFrigo)
            s.Svuota(this);
        foreach (var ing in ingredienti)
        {
            int targetZona = ing.zonaFrigo;
            var slotTarget = slotFrigo.FirstOrDefault(x => x.idZona == targetZona && !x.IsOccupied);

            if (slotTarget != null)
            {
                slotTarget.Inizializza(ing, this);
                continue;
            }

            var slotLibero = slotFrigo.FirstOrDefault(x => !x.IsOccupied);
            if (slotLibero != null)
            {
                slotLibero.Inizializza(ing, this);
            }
        }
    }

    /// <summary>
    /// Uses the fridge's own active flag, which the switching code keeps opposite to the shelf's.
    /// </summary>
    public bool IsAmbienteFrigoAttivo()
    {
        return ambienteFrigo.activeSelf;
    }

    /// <summary>
    /// Returns null when no slot has that zone id or all of them are occupied.
    /// </summary>
    public DispensaSlot TrovaSlotLiberoPerZona(int zona)
    {
        return slotFrigo.FirstOrDefault(s => s.idZona == zona && !s.IsOccupied);
    }

    /// <summary>
    /// The sprite names the other environment: while the shelf is visible, the button shows
    /// spriteVediFrigo.
    /// </summary>
    private void AggiornaGraficaPulsante(bool mostraScaffale)
    {
        if (pulsanteCambiaAmbiente == null)
            return;

        pulsanteCambiaAmbiente.GetComponent<Image>().sprite = mostraScaffale ? spriteVediFrigo : spriteVediDispensa;
    }

    /// <summary>
    /// Flips according to the shelf's current state: an active shelf gives way to the fridge and
    /// vice versa, and the button sprite is updated to match.
    /// </summary>
    public void CambiaAmbiente()
    {
        bool scaffaleAttivo = ambienteScaffale.activeSelf;
        ambienteScaffale.SetActive(!scaffaleAttivo);
        ambienteFrigo.SetActive(scaffaleAttivo);
        AggiornaGraficaPulsante(!scaffaleAttivo);
    }

    public void SetPulsanteCambiaAmbienteVisibility(bool visibile)
    {
        if (pulsanteCambiaAmbiente != null)
            pulsanteCambiaAmbiente.gameObject.SetActive(visibile);
    }

    /// <summary>
    /// Appends the ingredient unless the list is full, then jumps to the page that holds it: with 7
    /// per page, the eighth entry gives (8 - 1) / 7 = 1, the second page.
    /// </summary>
    public void IngredienteSelezionato(IngredienteData ingrediente)
    {
        if (ingredientiSelezionati.Count >= maxIngredientiSelezionabili) return;
        ingredientiSelezionati.Add(ingrediente);

        if (AudioManager.instance != null)
            AudioManager.instance.PlayAggiungiLista();

        paginaCorrente = (ingredientiSelezionati.Count - 1) / elementiPerPagina;
        AggiornaVistaLista();
        AggiornaContatore();
    }

    /// <summary>
    /// Rebuilds the visible page from scratch: it destroys the old rows, creates one prefab row per
    /// entry of the current page, and shows each arrow only when a page exists on that side. An
    /// empty list counts as one page, so both arrows hide. Example: 15 entries give CeilToInt(15 /
    /// 7) = 3 pages; page 2 shows only index 14, and only the back arrow appears.
    /// </summary>
    private void AggiornaVistaLista()
    {
        foreach (Transform child in contenitoreLista)
            Destroy(child.gameObject);
        int startIndex = paginaCorrente * elementiPerPagina;
        int endIndex = Mathf.Min(startIndex + elementiPerPagina, ingredientiSelezionati.Count);
        for (int i = startIndex; i < endIndex; i++)
        {
            GameObject item = Instantiate(listaItemPrefab, contenitoreLista);
            item.GetComponent<TextMeshProUGUI>().text = "- " + ingredientiSelezionati[i].nomeIngrediente;
        }
        int totPagine = Mathf.CeilToInt(ingredientiSelezionati.Count / (float)elementiPerPagina);
        if (totPagine == 0) totPagine = 1;
        if (pulsantePaginaIndietro != null)
            pulsantePaginaIndietro.gameObject.SetActive(paginaCorrente > 0);
        if (pulsantePaginaAvanti != null)
            pulsantePaginaAvanti.gameObject.SetActive(paginaCorrente < totPagine - 1);
    }

    /// <summary>
    /// Staying within range depends on AggiornaVistaLista hiding this arrow on the last page.
    /// </summary>
    public void PaginaAvanti()
    {
        paginaCorrente++;
        AggiornaVistaLista();
    }

    /// <summary>
    /// Likewise depends on the back arrow being hidden on page 0.
    /// </summary>
    public void PaginaIndietro()
    {
        paginaCorrente--;
        AggiornaVistaLista();
    }

    /// <summary>
    /// Shows count over limit, such as "4 / 10", and makes the meal button interactable only when
    /// at least one ingredient is picked.
    /// </summary>
    private void AggiornaContatore()
    {
        if (contatoreIngredientiText != null)
        {
            contatoreIngredientiText.text = $"{ingredientiSelezionati.Count} / {maxIngredientiSelezionabili}";
        }

        if (pulsanteFase3 != null)
        {
            pulsanteFase3.interactable = ingredientiSelezionati.Count > 0;
        }
    }

    /// <summary>
    /// Hands GameManager the selection list itself, since a List is a reference type, then loads
    /// the Pasto scene; Start copies it back when ritornoDaPasto is set. Without a GameManager,
    /// nothing happens.
    /// </summary>
    public void ProcediAllaFase3()
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.ingredientiSceltiPerPasto = ingredientiSelezionati;

            if (transitionManager != null)
            {
                transitionManager.PlayTransition(() => GameManager.instance.VaiAllaScena("Pasto"));
            }
            else
            {
                GameManager.instance.VaiAllaScena("Pasto");
            }
        }
    }

    /// <summary>
    /// Read by DispensaSlot, together with GetMaxIngredienti, to refuse a pick with an error sound
    /// before the detail window opens.
    /// </summary>
    public int GetConteggioSelezionati()
    {
        return ingredientiSelezionati.Count;
    }

    public int GetMaxIngredienti()
    {
        return maxIngredientiSelezionabili;
    }

    /// <summary>
    /// Intro entry points; both go through PassaAlGioco and differ only in which environment is
    /// shown first.
    /// </summary>
    public void MostraScaffale()
    {
        PassaAlGioco(true);
    }

    public void MostraFrigo()
    {
        PassaAlGioco(false);
    }

    /// <summary>
    /// Moves to Selezione with an empty list, since Organizzazione cleared it, and shows the list
    /// tutorial once.
    /// </summary>
    public void ConfermaOrganizzazione()
    {
        ImpostaModalita(ModalitaDispensa.Selezione);
        
        if (GameManager.instance != null && !GameManager.instance.HaGiaVistoTutorial(TUTORIAL_DISPENSA_LISTA_ID))
        {
            if (immagineListaTutorialDispensa != null && immagineListaTutorialDispensa.Length > 0)
            {
                PopupManager.instance.MostraPopup(immagineListaTutorialDispensa);
            }
            GameManager.instance.SegnaTutorialComeVisto(TUTORIAL_DISPENSA_LISTA_ID);
        }
    }

    [Header("Popup Tutorial")]
    [SerializeField] private Sprite[] immagineTutorialDispensa;
    [SerializeField] private Sprite[] immagineListaTutorialDispensa;


    /// <summary>
    /// Keys for GameManager's seen-tutorial record; the two differ, so the intro and list tutorials
    /// are tracked separately.
    /// </summary>
    private const string TUTORIAL_DISPENSA_ID = "Tutorial_Dispensa_Intro";
    private const string TUTORIAL_DISPENSA_LISTA_ID = "tutorial_Dispensa_Lista";
}
