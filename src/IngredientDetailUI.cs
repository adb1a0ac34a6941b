/*
 * Shows a detail panel for a pantry ingredient. ApriFinestra fills it from the IngredienteData,
 * remembers that ingredient and the slot that opened it, and hides DispensaManager's
 * change-environment button. ConfermaAggiunta hands the remembered ingredient to DispensaManager
 * and marks the slot as selected. Both it and ChiudiFinestra close the panel and show the button
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IngredientDetailUI : MonoBehaviour
{
    public static IngredientDetailUI instance;

    [Header("Riferimenti UI")]
    [SerializeField] private GameObject pannelloDettaglio;
    [SerializeField] private Image iconaDettaglio;
    [SerializeField] private TextMeshProUGUI nomeDettaglioText;
    [SerializeField] private TextMeshProUGUI descrizioneDettaglioText;

   [Header("Impostazioni")]
    [SerializeField] private bool disattivaInfo = false;

    private IngredienteData ingredienteCorrente;
    private DispensaSlot slotCliccato;

    void Awake()
    {
        // Each Awake overwrites the static reference, so instance points at the component that
        // woke most recently.
        instance = this;
    }

    void Start()
    {
        pannelloDettaglio.SetActive(false);
    }

    public void ApriFinestra(IngredienteData ingrediente, DispensaSlot slot)
    {
        ingredienteCorrente = ingrediente;
        slotCliccato = slot;

        iconaDettaglio.sprite = ingrediente.icona;
        nomeDettaglioText.text = ingrediente.nomeIngrediente;
        descrizioneDettaglioText.text = ingrediente.descrizione;
        
        pannelloDettaglio.SetActive(true);
        
        DispensaManager.instance.SetPulsanteCambiaAmbienteVisibility(false);
        
        // With disattivaInfo set, the panel confirms at once, and a tap adds the ingredient
        // without waiting for the player.
        if (disattivaInfo)
        {
            ConfermaAggiunta();
        }
    }

    public void ConfermaAggiunta()
    {
        // When nothing is remembered, this only closes the panel.
        if (ingredienteCorrente != null && slotCliccato != null)
        {
            DispensaManager.instance.IngredienteSelezionato(ingredienteCorrente);
            slotCliccato.MarcaComeSelezionato();
        }
        ChiudiFinestra();
    }

    public void ChiudiFinestra()
    {
        pannelloDettaglio.SetActive(false);
        DispensaManager.instance.SetPulsanteCambiaAmbienteVisibility(true);
    }
}
