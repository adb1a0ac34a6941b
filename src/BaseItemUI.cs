using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One base ingredient with an adjustable quantity, coloured by the ideal range.
/// </summary>
public class BaseItemUI : MonoBehaviour
{
    [Header("Riferimenti Interni al Prefab")]
    [SerializeField] private Image iconaImage;

    [Header("Controlli (Pulsanti da nascondere)")]
    [SerializeField] private Button btnPiu;   // Assegna qui anche il componente "Text" dentro btn_piu se lo hai
    [SerializeField] private Button btnMeno;  // Assegna qui anche il componente "Text" dentro btn_meno se lo hai

    [Header("Valore (Sempre visibile)")]
    [SerializeField] private TextMeshProUGUI testoQuantita;

    private IngredienteData dati;
    /// <summary>
    /// Starts at 0 on every Setup and is never negative after a decrease.
    /// </summary>
    private float quantitaAttuale;
    private BaseIngredientsUI manager;

    public void Setup(IngredienteData ingredientData, BaseIngredientsUI mainManager)
    {
        dati = ingredientData;
        manager = mainManager;

        // Il nome dell'ingrediente non viene più assegnato a un testo del prefab, 
        // viene gestito nell'UI superiore quando l'item viene selezionato.

        if (iconaImage != null) iconaImage.sprite = dati.icona;

        quantitaAttuale = 0f;
        AggiornaTesto();

        // Colleghiamo i pulsanti alle funzioni
        btnPiu.onClick.RemoveAllListeners();
        btnPiu.onClick.AddListener(Aumenta);

        btnMeno.onClick.RemoveAllListeners();
        btnMeno.onClick.AddListener(Diminuisci);

        Deseleziona(); // All'avvio, nascondiamo i pulsanti
    }

    // Questa funzione va collegata al pulsante invisibile che copre l'intera area dell'item
    public void OnClickItem()
    {
        manager.SelezionaIngrediente(this, dati);
    }

    // Metodi chiamati dal Manager per gestire l'apparizione dei pulsanti
    public void Seleziona()
    {
        if (btnPiu != null) btnPiu.gameObject.SetActive(true);
        if (btnMeno != null) btnMeno.gameObject.SetActive(true);
    }

    public void Deseleziona()
    {
        if (btnPiu != null) btnPiu.gameObject.SetActive(false);
        if (btnMeno != null) btnMeno.gameObject.SetActive(false);
    }

    private void Aumenta()
    {
        // No upper bound on increase; only the minimum is clamped.
        quantitaAttuale += dati.incrementoStep;
        AggiornaTesto();
    }

    private void Diminuisci()
    {
        quantitaAttuale -= dati.incrementoStep;
        // Clamp at 0. Example: 50 g with a step of 100 goes to 0, not -50.
        if (quantitaAttuale < 0) quantitaAttuale = 0; 
        AggiornaTesto();
    }

    private void AggiornaTesto()
    {
        if (testoQuantita == null) return;

        testoQuantita.text = $"{quantitaAttuale} {dati.unitaMisura}";

        // Inclusive range: a value equal to min or max shows green.
        if (quantitaAttuale >= dati.minRangeIdeale && quantitaAttuale <= dati.maxRangeIdeale)
        {
            testoQuantita.color = Color.green;
        }
        else
        {
            testoQuantita.color = Color.red; 
        }
    }
}
