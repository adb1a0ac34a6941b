using UnityEngine;

/// <summary>
/// Ingredient asset shared by garden, pantry, fridge placement and meal scoring.
/// </summary>
[CreateAssetMenu(fileName = "Nuovo Ingrediente", menuName = "Orto/Crea Ingrediente")]
public class IngredienteData : ScriptableObject
{
    // --- INFO GENERALI ---
    [Header("Info Generali")]
    public string nomeIngrediente;
    public Sprite icona; // Per l'orto
    public Sprite iconaDispensa; // Per la dispensa
    [TextArea] public string descrizione;

    [TextArea] public string cartaIdentitaSeme; // Storia, provenienza
    [TextArea] public string curiosita;             // Fun fact sorprendente
    [TextArea] public string tooltip;            // Testo breve per hover o primo accesso

    // Informazioni Conservazione
    [Header("Info Conservazione")]
    public TipoConservazione tipoConservazione;

    // Informazioni Gestione
    public TipoPianta tipoPianta;
    /// <summary>
    /// Values 1-5 are shelves and 6 the door; 0 means no preference or the shelf.
    /// </summary>
    public FiltroOrto filtroOrto;
    public Stagione stagioneIdeale;
    
    public Sprite[] stadiCrescita;

    // --- PARAMETRO PER IL FRIGO ---
    [Header("Logica Posizionamento Frigo")]
    [Tooltip("0 = Nessuna preferenza/Scaffale, 1-5 = Ripiani, 6 = Sportello")]
    [Range(0, 6)]
    public int zonaFrigo;

    // --- PARAMETRI PER IL GIUDIZIO (Fase 3) ---
    [Header("Fase 3: Valori per il Giudizio")]
    public CategoriaAlimento categoria;
    /// <summary>
    /// Health and sustainability scores are limited to 0-5 in the Inspector only; code may set
    /// other values.
    /// </summary>
    [Range(0, 5)] public int punteggioSalute;
    public float frequenzaConsigliata;
    [TextArea] public string commentoEducativo;
    public bool èConfezionato;

    // --- PARAMETRI SOSTENIBILITÀ (Impatto Ambientale) ---
    [Header("Sostenibilità")]
    [Range(0, 5)] public int punteggioSostenibilita;

    // --- PARAMETRI QUANTITÀ ---
    [Header("Gestione Quantità (Solo per Ingredienti Base)")]
    public string unitaMisura; // Es. "mL", "g", "pz", "fette"
    /// <summary>
    /// Amounts move in steps of incrementoStep; minRangeIdeale..maxRangeIdeale is the amount judged
    /// ideal.
    /// </summary>
    public float incrementoStep; // Es. 100 (g), 0.5 (l), 1 (pz)
    public float minRangeIdeale;
    public float maxRangeIdeale;

    [Header("Fase 1: Dati per l'Orto")]
    public bool coltivabile = true; // Se false, è un prodotto già pronto (es. il formaggio)
    public float tempoCrescitaSecondi = 20f;

}
