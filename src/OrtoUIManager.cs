using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

/// <summary>
/// Garden HUD: counts shelf and fridge items against capacity and unlocks the pantry button at a
/// threshold.
/// </summary>
public class OrtoUIManager : MonoBehaviour
{
    // Permette agli altri script (come il Piatto) di accedere a questo manager
    public static OrtoUIManager instance;

    [Header("Impostazioni Capacità e Obiettivo")]
    [SerializeField] private int capacitaTotaleScaffale = 12;
    /// <summary>
    /// The shelf limit is the smaller of this and the total minus non-growable shelf items.
    /// </summary>
    [SerializeField] private int maxCapacitaScaffale = 6;
    [SerializeField] private int maxCapacitaFrigo = 6;

    // Il pulsante apparirà al raggiungimento di QUESTO minimo totale
    [Tooltip("Numero minimo di ingredienti totali da raccogliere per sbloccare il pulsante")]
    [SerializeField] private int sogliaAttivazionePulsante = 5; 

    [Header("Navigazione e Transizioni")]
    [SerializeField] private GameObject pulsanteVaiAllaDispensa;
    [SerializeField] private Color coloreTestoMaxCapacita = Color.red;
    [SerializeField] private Transition_Manager transitionManager;

    [Header("Riferimenti Contatori UI")]
    [SerializeField] private GameObject contatoriDispensaPanel;
    [SerializeField] private TextMeshProUGUI testoContatoreScaffale;
    [SerializeField] private TextMeshProUGUI testoContatoreFrigo;

    [Header("Popup Tutorial")]
    [SerializeField] private Sprite immagineTutorialFineOrto;

    private const string TUTORIAL_FINE_ORTO_ID = "Tutorial_Orto_Fine";

    private int contatoreScaffale = 0;
    private int contatoreFrigo = 0;
    private Color coloreTestoNormale;
    private Coroutine pulsateCoroutine;

    // calcolata dinamicamente in SincronizzaContatoriConGameManager
    private int capacitaAttualeScaffale = 0;

    void Awake()
    {
        // Setup del Singleton statico al risveglio
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second manager destroys its whole GameObject, not just this component.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Saves the starting colour so counters can go back to it after showing the full colour.
        if (testoContatoreScaffale != null) coloreTestoNormale = testoContatoreScaffale.color;
        
        // Recupera i contatori dal GameManager (necessario se l'Orto si ricarica)
        SincronizzaContatoriConGameManager();

        if (pulsanteVaiAllaDispensa == null)
        {
            Debug.LogError("ERRORE: Il 'PulsanteVaiAllaDispensa' non è collegato!");
        }
        else
        {
            // Colleghiamo l'evento alla funzione CaricaScenaDispensa
            Button scriptPulsante = pulsanteVaiAllaDispensa.GetComponent<Button>();
            if (scriptPulsante != null)
            {
                scriptPulsante.onClick.AddListener(CaricaScenaDispensa);
            }

            // Se la soglia è già raggiunta, mostra subito il pulsante e avvia l'animazione
            if ((contatoreScaffale + contatoreFrigo) >= sogliaAttivazionePulsante)
            {
                pulsanteVaiAllaDispensa.SetActive(true);
                pulsateCoroutine = StartCoroutine(AnimazionePulsante());
            }
            else
            {
                // Lo spegniamo se non ha raggiunto la soglia (se magari abbiamo tolto cibi, tornando da dispensa)
                pulsanteVaiAllaDispensa.SetActive(false);
            }
        }

        // Riapre la scelta dei semi se torni dalla Dispensa
        if (SeedSelectionUI.instance != null && GameManager.instance.ritornoDaDispensa)
        {
            // Flag cleared before opening so the seed window reopens only once per return.
            GameManager.instance.ritornoDaDispensa = false;
            SeedSelectionUI.instance.ApriFinestra(true);
        }
    }

    // Questa funzione conta fisicamente gli item nel GameManager per ripristinare i valori UI corretti
    public void SincronizzaContatoriConGameManager()
    {
        contatoreScaffale = 0;
        contatoreFrigo = 0;
        // Non-growable shelf items are not counted; they only reduce shelf space.
        int nonColtivabiliScaffale = 0;

        if (GameManager.instance != null && GameManager.instance.inventarioDispensa != null)
        {
            // Fridge items that are not growable are neither counted nor reduce fridge capacity.
            foreach (IngredienteData pianta in GameManager.instance.inventarioDispensa)
            {
                if (pianta.tipoConservazione == TipoConservazione.Scaffale)
                {
                    if (pianta.coltivabile) contatoreScaffale++;
                    else nonColtivabiliScaffale++; // Riservi spazio per cibi non-coltivabili sullo scaffale
                }
                else if (pianta.tipoConservazione == TipoConservazione.Frigorifero && pianta.coltivabile) 
                    contatoreFrigo++;
            }
        }

        // Ricalcola la capacità dinamica dello scaffale: capacità totale - cibi non-coltivabili, al massimo maxCapacitaScaffale
        int capacitaPotenziale = capacitaTotaleScaffale - nonColtivabiliScaffale;
        // Example: total 12, 2 non-growable, max 6 gives min(10, 6) = 6; with 8 non-growable it
        // gives 4.
        capacitaAttualeScaffale = Mathf.Min(capacitaPotenziale, maxCapacitaScaffale);

        AggiornaTestoUI();
    }

    // Utile per resettare quando si torna a nuova partita
    public void ResettaContatori()
    {
        // Capacity is not recalculated here, so it keeps the last synced value.
        contatoreScaffale = 0;
        contatoreFrigo = 0;
        AggiornaTestoUI();
    }

    // Incrementa il contatore e aggiorna la UI se il giocatore pianta un seme
    public void IncrementaContatore(TipoConservazione tipo)
    {
        // Any type other than Scaffale counts as fridge.
        if (tipo == TipoConservazione.Scaffale)
        {
            contatoreScaffale++;
        }
        else
        {
            contatoreFrigo++;
        }
        
        AggiornaTestoUI();
        ControllaAttivazionePulsante();
    }

    // Il Piatto chiamerà questa funzione prima di permettere di posare un cibo!
    public bool C_e_Spazio(TipoConservazione tipo)
    {
        if (tipo == TipoConservazione.Scaffale)
        {
            // Shelf limit is the dynamic capacity, which may be below maxCapacitaScaffale.
            return contatoreScaffale < capacitaAttualeScaffale;
        }
        else // Frigorifero
        {
            return contatoreFrigo < maxCapacitaFrigo;
        }
    }

    private void AggiornaTestoUI()
    {
        if (testoContatoreScaffale != null)
        {
            testoContatoreScaffale.text = $"{contatoreScaffale} / {capacitaAttualeScaffale}";
            // Colour switches to the full colour when the counter reaches capacity, including at 0
            // of 0.
            testoContatoreScaffale.color = (contatoreScaffale >= capacitaAttualeScaffale) ? coloreTestoMaxCapacita : coloreTestoNormale;
        }

        if (testoContatoreFrigo != null)
        {
            testoContatoreFrigo.text = $"{contatoreFrigo} / {maxCapacitaFrigo}";
            testoContatoreFrigo.color = (contatoreFrigo >= maxCapacitaFrigo) ? coloreTestoMaxCapacita : coloreTestoNormale;
        }
    }

    private void ControllaAttivazionePulsante()
    {
        if (pulsanteVaiAllaDispensa == null) return;

        // Facciamo comparire il button SOLO quando raggiungiamo la soglia e il pulsante è spento
        if ((contatoreScaffale + contatoreFrigo) >= sogliaAttivazionePulsante && !pulsanteVaiAllaDispensa.activeSelf)
        {
            pulsanteVaiAllaDispensa.SetActive(true);

            // Tutorial fine orto
            if (GameManager.instance != null && !GameManager.instance.HaGiaVistoTutorial(TUTORIAL_FINE_ORTO_ID) && immagineTutorialFineOrto != null)
            {
                if (PopupManager.instance != null)
                {
                    PopupManager.instance.MostraPopup(new Sprite[] { immagineTutorialFineOrto });
                    // Marked seen only after showing, so a missing PopupManager leaves it for
                    // later.
                    GameManager.instance.SegnaTutorialComeVisto(TUTORIAL_FINE_ORTO_ID);
                }
            }

            // Stops any running pulse so two coroutines never scale the same button.
            if (pulsateCoroutine != null) StopCoroutine(pulsateCoroutine);
            pulsateCoroutine = StartCoroutine(AnimazionePulsante());
        }
    }

    private IEnumerator AnimazionePulsante()
    {
        Transform pulsanteTransform = pulsanteVaiAllaDispensa.transform;
        // Scale read at start; restarting mid-pulse would take the enlarged size as original.
        Vector3 scalaOriginale = pulsanteTransform.localScale;
        float durataCiclo = 1.2f; // Rallentiamo un po' l'eco per renderlo attrattivo

        while (true)
        {
            // Fase all'ingrandisi
            float tempo = 0f;
            while (tempo < durataCiclo / 2f)
            {
                tempo += Time.deltaTime;
                // Each half lasts 0.6 s, scaling between 1x and 1.1x with smoothing at both ends.
                pulsanteTransform.localScale = Vector3.Lerp(scalaOriginale, scalaOriginale * 1.1f, Mathf.SmoothStep(0, 1, tempo / (durataCiclo / 2f)));
                yield return null;
            }

            // Fase a rimpicciolisi
            tempo = 0f;
            while (tempo < durataCiclo / 2f)
            {
                tempo += Time.deltaTime;
                pulsanteTransform.localScale = Vector3.Lerp(scalaOriginale * 1.1f, scalaOriginale, Mathf.SmoothStep(0, 1, tempo / (durataCiclo / 2f)));
                yield return null;
            }
        }
    }
    
    public void CaricaScenaDispensa()
    {
        // Ferma l'animazione
        if (pulsateCoroutine != null) StopCoroutine(pulsateCoroutine);
        
        // Blocca i clic e spegni la UI prima della transizione
        if (pulsanteVaiAllaDispensa.GetComponent<Button>() != null) pulsanteVaiAllaDispensa.GetComponent<Button>().interactable = false;
        // Blocks clicks and hides counters before the transition so the scene cannot load twice.
        if (contatoriDispensaPanel != null) contatoriDispensaPanel.SetActive(false);
        
        // Se abbiamo il TransitionManager, lo usiamo!
        if (transitionManager != null)
        {
            transitionManager.PlayTransition(() =>
            {
                // Quando la tenda è tutta abbassata, cambiamo scena
                GameManager.instance.VaiAllaScena("Dispensa");
            });
        }
        else
        {
            // Fallback se non lo hai collegato
            GameManager.instance.VaiAllaScena("Dispensa");
        }
    }
}
