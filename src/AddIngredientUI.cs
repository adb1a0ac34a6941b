/*
 * Lets the player pick an ingredient and place it into a storage slot, in a window that switches
 * between a list view and a detail view. ApriFinestra remembers the clicked slot and manager,
 * hides the environment-switch button and rebuilds the list. Clicking a row calls MostraDettaglio,
 * which stores the chosen ingredient; ConfermaAggiunta then places it, and ChiudiFinestra shows
 * the switch button again. The fridge-or-pantry state is read from DispensaManager.instance at
 * each step, so the list, the add-button sprite and the target slot all follow the environment
 * active at that moment.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AddIngredientUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake is the one other scripts
    /// reach.
    /// </summary>
    public static AddIngredientUI instance;

    [Header("Riferimenti Generali")]
    [SerializeField] private GameObject finestraPanel;
    [SerializeField] private List<IngredienteData> tuttiGliIngredienti;

    [Header("Stati della Finestra")]
    [SerializeField] private GameObject vistaLista;
    [SerializeField] private GameObject vistaDettaglio;

    [Header("Parte Lista")]
    [SerializeField] private Transform contentParent;
    [SerializeField] private GameObject listItemPrefab;

    [Header("Parte Dettaglio")]
    [SerializeField] private Image iconaInfo;
    [SerializeField] private TextMeshProUGUI nomeInfoText;
    [SerializeField] private TextMeshProUGUI descrizioneInfoText;

    [Header("Grafica Pulsante Aggiungi")]
    [SerializeField] private Button pulsanteAggiungi;
    [SerializeField] private Sprite spriteAggiungiDispensa;
    [SerializeField] private Sprite spriteAggiungiFrigo;

    // Variabili privati per ricordare la scelta temporanea
    private DispensaSlot slotCliccatoOriginale;
    private DispensaManager dispensaManager;
    /// <summary>
    /// Null means nothing is chosen; ConfermaAggiunta does nothing until MostraDettaglio sets it.
    /// </summary>
    private IngredienteData ingredienteSelezionato;

    [Header("Popup Frigo Pieno")]
    [SerializeField] private GameObject popupPieno;
    [SerializeField] private GameObject scrittaPieno;

    private void Awake() { instance = this; }
    /// <summary>
    /// The panel starts hidden and is shown only by ApriFinestra.
    /// </summary>
    private void Start() { finestraPanel.SetActive(false); }

    // --- APRE LA FINESTRA CON IL FILTRO INTELLIGENTE ---
    public void ApriFinestra(DispensaSlot slotCliccato, DispensaManager manager)
    {
        slotCliccatoOriginale = slotCliccato;
        dispensaManager = manager;
        // Cleared so that a choice from an earlier opening cannot be confirmed for the new slot.
        ingredienteSelezionato = null;

        // Both the list and the confirm step read the active environment, and this button stays
        // hidden until ChiudiFinestra shows it again.
        DispensaManager.instance.SetPulsanteCambiaAmbienteVisibility(false);

        // Popoliamo la lista guardando il livello attuale
        PopolaListaFiltrata();

        // The window always opens on the list view, even if the detail view was showing when it
        // last closed.
        vistaLista.SetActive(true);
        vistaDettaglio.SetActive(false);
        finestraPanel.SetActive(true);
    }

    // --- FILTRO E VISUALIZZAZIONE FRIGO ---
    private void PopolaListaFiltrata()
    {
        // Destroy is deferred to the end of the frame, so the old rows disappear only after the
        // new ones have been added.
        foreach (Transform figlio in contentParent)
        {
            Destroy(figlio.gameObject);
        }

        bool isFrigo = DispensaManager.instance.IsAmbienteFrigoAttivo();

        // Cultivable ingredients are always skipped. Others appear only if their storage type
        // matches the environment: Frigorifero when the fridge is active, Scaffale otherwise. For
        // example, a non-cultivable Scaffale ingredient is listed only in the pantry.
        foreach (IngredienteData ingrediente in tuttiGliIngredienti)
        {
            // Se NON è coltivabile, mostralo se appartiene al livello attuale
            if (!ingrediente.coltivabile)
            {
                // Se siamo su Dispensa (isFrigo = false), mostriamo solo quelli in dispensa
                if (isFrigo == false && ingrediente.tipoConservazione != TipoConservazione.Scaffale) continue;
                // Se siamo su Frigo (isFrigo = true), mostriamo solo quelli in frigo
                else if (isFrigo == true && ingrediente.tipoConservazione != TipoConservazione.Frigorifero) continue;
            }
            else
            {
                // Gli ortaggi non vanno mai qui
                continue; 
            }

            GameObject rigaCreata = Instantiate(listItemPrefab, contentParent);

            // Children are looked up by name; a prefab without an "Icona" or "Nome" child still
            // gets a row, just without that part.
            Transform trovaIcona = rigaCreata.transform.Find("Icona");
            Transform trovaNome = rigaCreata.transform.Find("Nome");

            if (trovaIcona != null) trovaIcona.GetComponent<Image>().sprite = ingrediente.icona;
            if (trovaNome != null) trovaNome.GetComponent<TextMeshProUGUI>().text = ingrediente.nomeIngrediente;

            Button rigaButton = rigaCreata.GetComponent<Button>();
            // Each iteration captures its own loop variable, so every row opens the detail of its
            // own ingredient.
            rigaButton.onClick.AddListener(() => MostraDettaglio(ingrediente));
        }
    }

    private void MostraDettaglio(IngredienteData ingrediente)
    {
        ingredienteSelezionato = ingrediente;

        // The detail view uses iconaDispensa, while the list row uses icona.
        iconaInfo.sprite = ingrediente.iconaDispensa;
        if (nomeInfoText != null) nomeInfoText.text = ingrediente.nomeIngrediente;
        descrizioneInfoText.text = ingrediente.descrizione;

        // Cambio grafica pulsante in base all'ambiente visualizzato
        if (pulsanteAggiungi != null)
        {
            Image immagineTestoBottone = pulsanteAggiungi.GetComponent<Image>();
            // Uses the same environment check as the list, so the button's sprite matches the
            // fridge or the pantry.
            if (DispensaManager.instance.IsAmbienteFrigoAttivo())
            {
                immagineTestoBottone.sprite = spriteAggiungiFrigo;
            }
            else
            {
                immagineTestoBottone.sprite = spriteAggiungiDispensa;
            }
        }

        vistaLista.SetActive(false);
        vistaDettaglio.SetActive(true);
    }

    public void TornaAllaLista()
    {
        vistaDettaglio.SetActive(false);
        vistaLista.SetActive(true);
        // Going back clears the choice, so confirming afterwards does nothing.
        ingredienteSelezionato = null;
    }

    // --- CONFERMA L'AGGIUNTA E CONTROLLA IL FRIGO ---
    public void ConfermaAggiunta()
    {
        // With no chosen ingredient, nothing happens and the window stays open.
        if (ingredienteSelezionato == null) return;

        bool isFrigo = DispensaManager.instance.IsAmbienteFrigoAttivo();
        bool inseritoConSuccesso = false;

        // Se siamo nel pannello FRIGO, la finestra gira da sola alla zona corretta
        if (isFrigo)
        {
            // In the fridge the clicked slot is ignored. The ingredient's own zonaFrigo decides
            // where it goes, and a null result means that zone is full.
            int zonaVerticale = ingredienteSelezionato.zonaFrigo;

            DispensaSlot slotLibero = DispensaManager.instance.TrovaSlotLiberoPerZona(zonaVerticale);

            if (slotLibero != null)
            {
                slotLibero.Inizializza(ingredienteSelezionato, dispensaManager);
                inseritoConSuccesso = true;
            }
            else
            {
                Debug.LogWarning($"Nessuno slot libero nella zona {zonaVerticale} per {ingredienteSelezionato.nomeIngrediente}!");
                // When the zone is full the popup is shown, but the window still closes below.
                popupPieno.SetActive(true);
                scrittaPieno.SetActive(true);
            }
        }
        // Se siamo nella DISPENSA, usiamo lo slot dove hai cliccato
        else if (slotCliccatoOriginale != null)
        {
            // In the pantry the clicked slot is filled directly; if it is null, nothing is
            // inserted but the window still closes.
            slotCliccatoOriginale.Inizializza(ingredienteSelezionato, dispensaManager);
            inseritoConSuccesso = true;
        }

        // Registra il progresso SOLO se ha trovato spazio nel slot
        if (inseritoConSuccesso)
        {
            // Progress and the GameManager inventory change only after an actual insertion, so a
            // full fridge zone leaves both untouched.
            DispensaManager.instance.RegistraNuovoIngrediente();

            // Aggiunge alla memoria interna della cucina corretta!
            if (GameManager.instance != null)
            {
                GameManager.instance.inventarioDispensa.Add(ingredienteSelezionato);
            }
        }

        // Reached on every path past the null check, whether or not the insertion succeeded.
        ChiudiFinestra();
    }

    public void ChiudiFinestra()
    {
        finestraPanel.SetActive(false);

        DispensaManager.instance.SetPulsanteCambiaAmbienteVisibility(true);
    }
}
