/*
 * Builds the meal-composition screen. On Start it fills a container with one draggable item per
 * ingredient stored in GameManager. The public AggiungiIngredienteAlPasto and
 * RimuoviIngredienteDalPasto keep five per-meal lists, and the evaluate button is enabled only
 * while those lists hold at least one ingredient in total. ValutaPasto merges the lists into
 * GameManager.pastoCompostoFinale and moves to Valutazione; TornaAllaDispensa sets ritornoDaPasto
 * and returns to Dispensa. A first-visit tutorial popup is shown through PopupManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PastoManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; later copies destroy their GameObject, so this keeps
    /// pointing at the first one.
    /// </summary>
    public static PastoManager instance;

    [Header("Riferimento transizione livelli")]
    [SerializeField] private Transition_Manager transitionManager;

    [Header("Riferimenti UI")]
    [SerializeField] private Transform contenitoreListaIngredienti;
    [SerializeField] private GameObject draggableItemPrefab;
    [SerializeField] private Canvas mainCanvas;
    [SerializeField] private Button pulsanteValuta;

    [Header("Popup Tutorial")]
    [SerializeField] private Sprite[] immagineTutorialPasto;
    /// <summary>
    /// Key passed to GameManager; the tutorial popup is shown only while HaGiaVistoTutorial returns
    /// false for it.
    /// </summary>
    private const string TUTORIAL_PASTO_ID = "Tutorial_Pasto_Intro";

    /// <summary>
    /// Hidden in Start and toggled only by MostraOggettoDrag and NascondiOggettoDrag.
    /// </summary>
    [Header("Area Drop Ingedienti")]
    [SerializeField] private GameObject oggettoDaAttivareDuranteDrag;

    /// <summary>
    /// Each list holds the ingredients placed into one meal. Add does not check for duplicates, and
    /// Remove deletes only the first matching entry.
    /// </summary>
    private List<IngredienteData> colazione = new List<IngredienteData>();
    private List<IngredienteData> pranzo = new List<IngredienteData>();
    private List<IngredienteData> cena = new List<IngredienteData>();
    private List<IngredienteData> merenda = new List<IngredienteData>();
    private List<IngredienteData> spuntino = new List<IngredienteData>();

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
    }

    void Start()
    {
        if (GameManager.instance == null)
        {
            Debug.LogError("ERRORE: GameManager non trovato.");
            // Later steps read GameManager.instance, so everything after this is skipped.
            return;
        }

        if (oggettoDaAttivareDuranteDrag != null)
        {
            oggettoDaAttivareDuranteDrag.SetActive(false); 
        }

        PopolaListaIngredienti();

        if (pulsanteValuta != null)
        {
            // Clearing first keeps ValutaPasto from being registered twice if a listener was
            // already set in the Inspector.
            pulsanteValuta.onClick.RemoveAllListeners();
            pulsanteValuta.onClick.AddListener(ValutaPasto);
        }

        StartCoroutine(GestisciPopupIniziale());

        // At start all five lists are empty, so this disables the button until an ingredient is
        // added.
        AggiornaStatoPulsanteValuta();
    }

    void AggiornaStatoPulsanteValuta()
    {
        if (pulsanteValuta == null) return; 
        // E.g. 2 in pranzo and 1 in cena give 3, so the button is interactable; a total of 0
        // disables it.
        int totaleIngredienti = colazione.Count + pranzo.Count + cena.Count + merenda.Count + spuntino.Count;
        pulsanteValuta.interactable = totaleIngredienti > 0;
    }

    public void MostraOggettoDrag()
    {
        if (oggettoDaAttivareDuranteDrag != null)
        {
            oggettoDaAttivareDuranteDrag.SetActive(true); 
        }
    }

    public void NascondiOggettoDrag()
    {
        if (oggettoDaAttivareDuranteDrag != null)
        {
            oggettoDaAttivareDuranteDrag.SetActive(false);
        }
    }
    
    IEnumerator GestisciPopupIniziale()
    {
        // Waits 1.1 seconds of scaled time, so a zero time scale would hold the popup back.
        yield return new WaitForSeconds(1.1f);

        if (GameManager.instance != null && !GameManager.instance.HaGiaVistoTutorial(TUTORIAL_PASTO_ID))
        {
            if (immagineTutorialPasto != null && immagineTutorialPasto.Length > 0)
            {
                PopupManager.instance.MostraPopup(immagineTutorialPasto); 
            }

            // Marked as seen even when no sprites are assigned, so the check does not repeat.
            GameManager.instance.SegnaTutorialComeVisto(TUTORIAL_PASTO_ID);
        }
    }

    void PopolaListaIngredienti()
    {
        if (contenitoreListaIngredienti == null || draggableItemPrefab == null || mainCanvas == null)
        {
            Debug.LogError("ATTENZIONE: Mancano dei collegamenti nell'Inspector del PastoManager!");
            return;
        }

        // A null list leaves the container's current children untouched, because the clearing
        // comes after this return.
        if (GameManager.instance.ingredientiSceltiPerPasto == null) return;

        foreach (Transform child in contenitoreListaIngredienti)
        {
            Destroy(child.gameObject);
        }

        foreach (IngredienteData ing in GameManager.instance.ingredientiSceltiPerPasto)
        {
            if (ing != null)
            {
                GameObject itemGO = Instantiate(draggableItemPrefab, contenitoreListaIngredienti);
                DraggableItem draggableItem = itemGO.GetComponent<DraggableItem>();
                draggableItem.Inizializza(ing, mainCanvas);
                draggableItem.parentMealSlot = null; 
            }
        }
    }

    public void AggiungiIngredienteAlPasto(IngredienteData ingrediente, TipoPasto pasto)
    {
        switch (pasto)
        {
            case TipoPasto.Colazione: colazione.Add(ingrediente); break;
            case TipoPasto.Pranzo: pranzo.Add(ingrediente); break;
            case TipoPasto.Cena: cena.Add(ingrediente); break;
            case TipoPasto.Merenda: merenda.Add(ingrediente); break;
            case TipoPasto.Spuntino: spuntino.Add(ingrediente); break;
        }

        Debug.Log($"Aggiunto '{ingrediente.nomeIngrediente}' a '{pasto}'");
        AggiornaStatoPulsanteValuta();
    }
    
    public void RimuoviIngredienteDalPasto(IngredienteData ingrediente, TipoPasto pasto)
    {
        switch (pasto)
        {
            case TipoPasto.Colazione: colazione.Remove(ingrediente); break;
            case TipoPasto.Pranzo: pranzo.Remove(ingrediente); break;
            case TipoPasto.Cena: cena.Remove(ingrediente); break;
            case TipoPasto.Merenda: merenda.Remove(ingrediente); break;
            case TipoPasto.Spuntino: spuntino.Remove(ingrediente); break;
        }

        Debug.Log($"Rimosso '{ingrediente.nomeIngrediente}' da '{pasto}'");
        AggiornaStatoPulsanteValuta();
    }
    
    /// <summary>
    /// Builds one list entry the same way as PopolaListaIngredienti but without the Inspector
    /// checks, so a single ingredient can be put back without rebuilding the whole list.
    /// </summary>
    public void RicreaIngredienteNellaLista(IngredienteData ingrediente)
    {
        GameObject itemGO = Instantiate(draggableItemPrefab, contenitoreListaIngredienti);
        DraggableItem draggableItem = itemGO.GetComponent<DraggableItem>();
        draggableItem.Inizializza(ingrediente, mainCanvas);
        draggableItem.parentMealSlot = null;
    }

    public Transform GetContenitoreListaIngredienti()
    {
        return contenitoreListaIngredienti;
    }

    public void TornaAllaDispensa()
    {
        if (GameManager.instance != null)
        {
            // The flag is set before the transition starts, so it is already in GameManager when
            // Dispensa loads.
            GameManager.instance.ritornoDaPasto = true;

            if (transitionManager != null)
            {
                transitionManager.PlayTransition(() => {
                    GameManager.instance.VaiAllaScena("Dispensa"); 
                });
            }
            else
            {
                GameManager.instance.VaiAllaScena("Dispensa"); 
            }
        }
    }

    public void ValutaPasto()
    {
        // The merged order is colazione, pranzo, cena, merenda, spuntino; e.g. 1 + 0 + 2 + 0 + 1
        // items give a 4-item list.
        List<IngredienteData> pastoCompleto = new List<IngredienteData>();
        pastoCompleto.AddRange(colazione);
        pastoCompleto.AddRange(pranzo);
        pastoCompleto.AddRange(cena);
        pastoCompleto.AddRange(merenda);
        pastoCompleto.AddRange(spuntino);

        if (GameManager.instance != null)
        {
            GameManager.instance.pastoCompostoFinale = pastoCompleto;

            if (transitionManager != null)
            {
                transitionManager.PlayTransition(() => {
                    GameManager.instance.VaiAllaScena("Valutazione"); 
                });
            }
            else
            {
                GameManager.instance.VaiAllaScena("Valutazione");
            }
        }
        else
        {
            Debug.LogError("ERRORE: GameManager non trovato!");
        }
    }
}
