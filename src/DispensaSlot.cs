using UnityEngine;

/// <summary>
/// One shelf or fridge position. Its click does different things by manager mode and by whether it
/// is occupied or already in the selected list.
/// </summary>
public class DispensaSlot : MonoBehaviour
{
    private IngredienteData mioIngrediente;
    private DispensaManager manager;
    private Collider2D mioCollider;

    // Traccia sia lo stato di occupazione che quello di selezione logica
    // Per gestire in modo persistente tutte le modalità di interazione con il singolo slot
    private bool isOccupied = false;
    /// <summary>
    /// Set only by MarcaComeSelezionato and cleared by Inizializza, Svuota, ResetSelezione and
    /// deselection; it decides whether a Selezione click adds or removes.
    /// </summary>
    private bool isInSelectedList = false;

    [Header("Riferimenti Visivi")]
    [SerializeField] private SpriteRenderer rendererIngrediente;
    [SerializeField] private SpriteRenderer rendererPiu;
    [SerializeField] private SpriteRenderer rendererRimuovi;

    [Header("Configurazione Zona")]
    public int idZona;

    // Variabili per il feedback visivo dell'item
    private float factorIngrandimento = 1.1f;
    private Vector3 scalaOriginaleIngrediente;

    // Espone lo stato di occupazione al DispensaManager per il conteggio e organizzazione delle UI
    public bool IsOccupied => isOccupied;

    // Restituisce i dati dell'ingrediente attualmente contenuto in questo slot,
    // così chi gestisce lo slot può accedere all'IngredienteData inizializzato
    public IngredienteData GetIngrediente() { return mioIngrediente; }

    void Awake()
    {
        mioCollider = GetComponent<Collider2D>();
        if (rendererIngrediente != null)
            scalaOriginaleIngrediente = rendererIngrediente.transform.localScale;

        if (mioCollider != null) mioCollider.enabled = true;
    }

    public void Inizializza(IngredienteData ingrediente, DispensaManager dispensaManager)
    {
        mioIngrediente = ingrediente;
        manager = dispensaManager;
        
        isOccupied = true; 
        isInSelectedList = false;

        if (rendererIngrediente != null)
        {
            // Scegliamo se mostrare l'icona base o specifica della dispensa
            rendererIngrediente.sprite = ingrediente.èConfezionato ? ingrediente.iconaDispensa : ingrediente.icona;
            
            // Reset visivo del colore
            rendererIngrediente.color = Color.white;
            rendererIngrediente.gameObject.SetActive(true);
        }

        if (rendererPiu != null) rendererPiu.gameObject.SetActive(false);
        if (rendererRimuovi != null) rendererRimuovi.gameObject.SetActive(false);

        // Both fill and clear turn the object on, so a slot stays clickable even when empty.
        gameObject.SetActive(true);
    }

    public void Svuota(DispensaManager dispensaManager)
    {
        mioIngrediente = null;
        // The manager is also kept when emptying, so a later click can pass it to AddIngredientUI.
        manager = dispensaManager;
        isOccupied = false;
        isInSelectedList = false;

        if (rendererIngrediente != null) rendererIngrediente.gameObject.SetActive(false);
        // Shown here whatever the mode; AggiornaVisualePerModalita fixes it on the next mode
        // change.
        if (rendererPiu != null) rendererPiu.gameObject.SetActive(true);
        if (rendererRimuovi != null) rendererRimuovi.gameObject.SetActive(false);

        gameObject.SetActive(true);
    }

    private void OnMouseEnter()
    {
        // Prevenzione ingrandimento se il mouse è sopra un elemento della UI
        if (!isOccupied || UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;

        DispensaManager.ModalitaDispensa modalita = DispensaManager.instance.modalitaCorrente;
        
        // Applichiamo il feedback solo nelle modalità attive
        if (modalita == DispensaManager.ModalitaDispensa.Organizzazione || 
           (modalita == DispensaManager.ModalitaDispensa.Selezione && isInSelectedList))
        {
            rendererIngrediente.transform.localScale = scalaOriginaleIngrediente * factorIngrandimento;
            rendererRimuovi.gameObject.SetActive(true);
        }
    }

    private void OnMouseExit()
    {
        // Empty slots never zoom, so there is nothing to reset.
        if (!isOccupied) return;

        rendererIngrediente.transform.localScale = scalaOriginaleIngrediente;
        rendererRimuovi.gameObject.SetActive(false);
    }

    private void OnMouseDown()
    {
        // Previene l'apertura involontaria di popup posteriori
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;

        if (DispensaManager.instance == null) return;
        DispensaManager.ModalitaDispensa currentMode = DispensaManager.instance.modalitaCorrente;

        // INTERAZIONE 1: Aggiunta da Ingrediente caricato
        if (isOccupied)
        {
            if (currentMode == DispensaManager.ModalitaDispensa.Selezione)
            {
                if (isInSelectedList)
                {
                    AnnullaSelezioneInLista();
                }
                else
                {
                    // Blocco al raggiungimento del massimo di elementi selezionabili nel menù
                    if (DispensaManager.instance.GetConteggioSelezionati() >= DispensaManager.instance.GetMaxIngredienti())
                    {
                        if (AudioManager.instance != null)
                            AudioManager.instance.PlayErrore();
                        return;
                    }
                    
                    // SUONO PER APERTURA AGGIUNTA IN LISTA
                    if (AudioManager.instance != null)
                        AudioManager.instance.PlayClick();
                    // Apre il popup dell'ingrediente selezionato
                    IngredientDetailUI.instance.ApriFinestra(mioIngrediente, this);
                }
            }
            else if (currentMode == DispensaManager.ModalitaDispensa.Organizzazione)
            {
                // Azione rimozione in Organizzazione: rimuove il contenuto dallo slot
                RimuoviIngredienteDalloSlot();
            }
        }
        // INTERAZIONE 2: Slot vuoto (richiede finestra per aggiungere)
        else if (currentMode == DispensaManager.ModalitaDispensa.Organizzazione)
        {
            // SUONO PER APERTURA FINESTRA AGGIUNTA
            if (AudioManager.instance != null)
                AudioManager.instance.PlayClick();

            AddIngredientUI.instance.ApriFinestra(this, manager);
        }
    }


    private void AnnullaSelezioneInLista()
    {
        // 1. Avvisiamo il manager di rimuovere l'oggetto dalla lista del menù
        DispensaManager.instance.DeselezionaIngrediente(mioIngrediente);

        // 2. Rimuoviamo la marcatura di selezione
        isInSelectedList = false;

        // 3. RIPRISTINO VISIVO COMPLETO
        // Torna il colore a 'Bianco pieno' e la opacità torna al 100% (Alpha 1)
        rendererIngrediente.color = Color.white; 
        
        // 4. Ripristina scala e nasconde overlay rimuovi
        rendererIngrediente.transform.localScale = scalaOriginaleIngrediente; 
        rendererRimuovi.gameObject.SetActive(false);
    }

    private void RimuoviIngredienteDalloSlot()
    {
        // SUONO PER CONTENUTO RIMOSSO
        if (AudioManager.instance != null)
            AudioManager.instance.PlayClick();

        // Avvisiamo il manager per decrementare il contatore
        DispensaManager.instance.NotificaRimozioneIngrediente(mioIngrediente);

        // Ripristiniamo la scala visiva prima di svuotare
        rendererIngrediente.transform.localScale = scalaOriginaleIngrediente;

        // Svuota lo slot Dispensa permanentemente
        Svuota(manager);
    }

    public void AggiornaVisualePerModalita(DispensaManager.ModalitaDispensa modalita)
    {
        if (rendererPiu == null) return;
        
        // L'overlay '+' serve solo in Organizzazione ed è visibile SOLO sugli slot vuoti
        bool mostraOverlay = (modalita == DispensaManager.ModalitaDispensa.Organizzazione && !isOccupied);
        // Occupied slots never show '+', and in Selezione no slot shows it.
        rendererPiu.gameObject.SetActive(mostraOverlay);
    }

    public void MarcaComeSelezionato()
    {
        isInSelectedList = true;
        
        // Rendiamo visivamente opaco l'elemento per indicarne lo stato di selezione
        if (rendererIngrediente != null)
            rendererIngrediente.color = new Color(0.5f, 0.5f, 0.5f, 0.7f); 
    }

    public void ResetSelezione()
    {
        // Empty slots are skipped; their flag is already cleared by Svuota.
        if (!isOccupied) return;
        
        isInSelectedList = false;

        // Rimettiamo l'elemento a piena luminosità e opacità
        if (rendererIngrediente != null)
            rendererIngrediente.color = Color.white; 
    }
}
