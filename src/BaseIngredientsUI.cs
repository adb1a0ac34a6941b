/*
 * Builds a grid of ingredient items from the assigned data list when the scene starts and keeps
 * them in a list so they behave as a single-selection group. Each item gets its data and a
 * reference back to this component. When an item is clicked it calls SelezionaIngrediente, which
 * fills in the title and description and shows the plus and minus controls only on the clicked
 * item.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BaseIngredientsUI : MonoBehaviour
{
    [Header("Dati")]
    [SerializeField] private List<IngredienteData> listaIngredientiBase;

    [Header("Riferimenti UI - Parte Superiore")]
    [SerializeField] private TextMeshProUGUI titoloText;
    [SerializeField] private TextMeshProUGUI descrizioneText;

    [Header("Riferimenti UI - Parte Inferiore")]
    [SerializeField] private Transform contentGriglia;
    [SerializeField] private GameObject baseItemPrefab;

    private List<BaseItemUI> itemsCreati = new List<BaseItemUI>();

    void Start()
    {
        PopolaLista();
    }

    void PopolaLista()
    {
        // Clears whatever is already in the grid and in the tracked list, so the grid ends up with
        // exactly one item per data entry.
        foreach (Transform child in contentGriglia) Destroy(child.gameObject);
        itemsCreati.Clear();

        foreach (IngredienteData dati in listaIngredientiBase)
        {
            GameObject newItem = Instantiate(baseItemPrefab, contentGriglia);
            BaseItemUI itemScript = newItem.GetComponent<BaseItemUI>();
            
            // Passiamo le informazioni all'item
            itemScript.Setup(dati, this);
            itemsCreati.Add(itemScript);
        }
    }

    // Funzione chiamata dall'item quando viene cliccato
    public void SelezionaIngrediente(BaseItemUI itemSelezionato, IngredienteData dati)
    {
        // 1. Aggiorniamo la parte superiore
        titoloText.text = dati.nomeIngrediente.ToUpper();
        
        // Controllo di sicurezza se assegnerai il campo descrizioneText successivamente
        if (descrizioneText != null)
            descrizioneText.text = dati.descrizione;

        // 2. Gestiamo la selezione visiva (attiviamo solo quello cliccato)
        foreach (BaseItemUI item in itemsCreati)
        {
            if (item == itemSelezionato)
                item.Seleziona();
            else
                item.Deseleziona();
        }
    }
}
