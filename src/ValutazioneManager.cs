/*
 * Scores a finished meal, the list of ingredients held by GameManager, on nutrition and
 * sustainability, then shows the result panel. Start passes that list to CalcolaPunteggi, which
 * computes both scores, picks a feedback message for each, and hands everything to
 * MostraRisultati. MostraRisultati fills the texts and bars, and then uses the nutrition score
 * alone to choose a sound, a medal and the confetti. Medals are hidden in Awake and again before
 * one is chosen, so at most one is visible.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(AudioSource))]
public class ValutazioneManager : MonoBehaviour
{
    /// <summary>
    /// Score bands are inclusive at both ends and are checked in list order, so if two bands
    /// overlap the earlier entry wins.
    /// </summary>
    [System.Serializable]
    public struct AudioRange
    {
        public string nome;      // Es. "Voce Scarso", "Applausi Medi", "Fanfara Massima"
        public float minPunteggio;
        public float maxPunteggio;
        public AudioClip clip;
    }

    [System.Serializable]
    public struct MedagliaConfig
    {
        public string nome;               // Es. "Bronzo", "Argento", "Oro"
        public GameObject medagliaGameObject; // Il GameObject della medaglia nella scena
        public float minPunteggio;
        public float maxPunteggio;
    }

    [Header("Riferimenti UI - Pannello Risultato")]
    [SerializeField] private GameObject pannelloRisultato;
    
    [Header("Riferimenti UI - Punteggio Nutrizionale (Barra Principale)")]
    [SerializeField] private TextMeshProUGUI testoPunteggioNutrizionale;
    [SerializeField] private TextMeshProUGUI testoFeedbackNutrizionale;
    [SerializeField] private ProgressBar barraNutrizionale;
    
    [Header("Riferimenti UI - Punteggio Sostenibilità")]
    [SerializeField] private TextMeshProUGUI testoSostenibilitaPunteggio;
    [SerializeField] private TextMeshProUGUI testoFeedbackSostenibilita;
    [SerializeField] private ProgressBar barraSostenibilita;
    
    /// <summary>
    /// Compared against the nutrition score, which runs from 0 to 100.
    /// </summary>
    [SerializeField] private float punteggioAttivazioneCoriandoli = 75f; // Soglia per i coriandoli (75/100)
    [Header("Riferimenti UI - Effetti Visuali")]
    [SerializeField] private GameObject coriandoli1;
    [SerializeField] private GameObject coriandoli2;

    public List<AudioRange> audioRanges;
    private AudioSource audioSource;

    public List<MedagliaConfig> medaglieConfig;

    [Header("Bilanciamento Algoritmo (Anti-Cheat)")]
    [Tooltip("Somma dei punti salute pesati necessaria per il 100% (Consigliato: 25-30)")]
    [SerializeField] private float targetSaluteGiornaliero = 25f;
    [Tooltip("Somma dei punti sostenibilità necessaria per il 100% (Consigliato: 25-30)")]
    [SerializeField] private float targetSostenibilitaGiornaliero = 25f;
    
    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Stops the source from playing on its own, so the only sound is the clip chosen from the
        // score.
        if (audioSource != null) audioSource.playOnAwake = false;
        // Hides every medal from the start, so none shows until a score picks one.
        DisattivaTutteLeMedaglie();
    }
    
    private void Start()
    {
        // Scores are computed only when a final meal exists; otherwise the scene stays as it was
        // built.
        if (GameManager.instance != null && GameManager.instance.pastoCompostoFinale != null)
            CalcolaPunteggi(GameManager.instance.pastoCompostoFinale);
    }
    
    public void CalcolaPunteggi(List<IngredienteData> ingredientiTotali)
    {
        // A null or empty meal shows nothing, because the panel is never activated.
        if (ingredientiTotali == null || ingredientiTotali.Count == 0) return;
        
        float punteggioNutrizionale = CalcolaPunteggioNutrizionale(ingredientiTotali);
        string feedbackNutrizionale = OttieniFeedbackNutrizionale(punteggioNutrizionale);
        
        float punteggioSostenibilita = CalcolaPunteggioSostenibilita(ingredientiTotali);
        string feedbackSostenibilita = OttieniFeedbackSostenibilita(punteggioSostenibilita);
        
        MostraRisultati(punteggioNutrizionale, feedbackNutrizionale, punteggioSostenibilita, feedbackSostenibilita);
    }
    
    private float CalcolaPunteggioNutrizionale(List<IngredienteData> ingredienti)
    {
        // --- 1. Varietà (Max 30 pt) - Disincentivo digiuno/scarsità ---
        List<CategoriaAlimento> catSane = new List<CategoriaAlimento> {
            CategoriaAlimento.FruttaVerdura, CategoriaAlimento.Cereali, CategoriaAlimento.ProteineAnimali,
            CategoriaAlimento.ProteineVegetali, CategoriaAlimento.Latticini, CategoriaAlimento.GrassiCondimenti
        };
        // Counts distinct categories that are in the healthy list. For example, 3 of the 6 gives
        // 3/6*30 = 15 points. Sweets and ultraprocessed food never add to this part.
        float punti1 = ((float)ingredienti.Select(ing => ing.categoria).Distinct().Count(c => catSane.Contains(c)) / catSane.Count) * 30f;

        // --- 2. Qualità Individuale e Pesi (Max 50 pt) - Recupero pesi frutta/verdura ---
        float punteggioTotaleGrezzo = 0f;
        foreach (var ing in ingredienti) {
            float punteggioSalute = ing.punteggioSalute;
            // A packaged item loses 1 health point before weighting, never going below zero.
            if (ing.èConfezionato) punteggioSalute = Mathf.Max(0f, punteggioSalute - 1f);
            float peso = OttieniPesoCategoria(ing.categoria);
            punteggioTotaleGrezzo += punteggioSalute * peso;
        }
        // For example, a weighted sum of 12.5 against a target of 25 gives 25 points. Sums above
        // the target are capped at 50.
        float punti2 = Mathf.Clamp(punteggioTotaleGrezzo / targetSaluteGiornaliero * 50f, 0f, 50f);

        // --- 3. Equilibrio e Controllo Eccessi (Max 20 pt) - Penalizza ultraprocessati in eccesso ---
        float puntiFreq = 0f;
        foreach (var gruppo in ingredienti.GroupBy(ing => ing.categoria))
        {
            // Reads the recommended frequency from the group's first ingredient, which assumes
            // every item in a category shares that value.
            float freqConsigliata = gruppo.First().frequenzaConsigliata;
            // Skipping a zero or negative frequency avoids dividing by it in the next step.
            if (freqConsigliata <= 0) continue;
            // For example, 3 items with a recommended frequency of 2 gives 1.5.
            float indiceConsumo = gruppo.Count() / freqConsigliata;
            bool isTossica = gruppo.Key == CategoriaAlimento.ZuccheriDolciumi || gruppo.Key == CategoriaAlimento.Ultraprocessati;
            // Sweets and ultraprocessed groups earn a full point when they stay within their
            // frequency and lose half a point when they go over. Every other group earns up to 1
            // point, so eating more than recommended gives no extra credit.
            if (isTossica) puntiFreq += (indiceConsumo > 1f) ? -0.5f : 1f;
            else puntiFreq += Mathf.Min(indiceConsumo, 1f);
        }
        // Always divides by the six healthy categories. The clamp removes negative totals and any
        // total above 6 that comes from points added by the sweets and ultraprocessed groups. For
        // example, 3 points gives 3/6*20 = 10.
        float punti3 = Mathf.Clamp((puntiFreq / catSane.Count) * 20f, 0f, 20f);

        // Each part is capped (30, 50 and 20), so the sum stays between 0 and 100.
        return punti1 + punti2 + punti3;
    }
    
    // Funzione helper per estrarre i pesi dalla tabella del GameScene
    private float OttieniPesoCategoria(CategoriaAlimento cat) {
        // Multiplies each ingredient's health score in the second part of the nutrition score. Any
        // category not listed gets 0.1.
        switch (cat) {
            case CategoriaAlimento.FruttaVerdura: return 1.5f;
            case CategoriaAlimento.Cereali: return 1.2f;
            case CategoriaAlimento.ProteineVegetali: return 1.1f;
            case CategoriaAlimento.ProteineAnimali: return 1.0f;
            case CategoriaAlimento.Latticini: return 0.8f;
            case CategoriaAlimento.GrassiCondimenti: return 0.5f;
            default: return 0.1f; // ZuccheriDolciumi, Ultraprocessati
        }
    }
    
    private float CalcolaPunteggioSostenibilita(List<IngredienteData> ingredienti)
    {
        float punteggioTotaleGrezzo = 0f;
        foreach (var ing in ingredienti)
        {
            float punteggioSost = ing.punteggioSostenibilita;
            if (ing.èConfezionato)
            {
                // For example, a packaged item with a sustainability of 3 counts as 1, and one
                // with 1 counts as 0.
                punteggioSost = Mathf.Max(0f, punteggioSost - 2f);   // penalizzazione maggiore per il pianeta
            }
            punteggioTotaleGrezzo += punteggioSost;
        }
        
        // Assumiamo una soglia perfetta in base al bilanciamento dichiarato
        float risultatoPercentuale = (punteggioTotaleGrezzo / targetSostenibilitaGiornaliero) * 100f;
        // For example, a raw sum of 20 against a target of 25 gives 80.
        return Mathf.Clamp(risultatoPercentuale, 0f, 100f);
    }

    private void MostraRisultati(float punteggioNutrizionale, string feedbackNutrizionale,
                                 float punteggioSostenibilita, string feedbackSostenibilita)
    {
        // Without a panel, the method also skips the bars, the sound, the medal and the confetti.
        if (pannelloRisultato == null) return;
        
        if (testoPunteggioNutrizionale != null)
            testoPunteggioNutrizionale.text = $"{punteggioNutrizionale:F0}%";
        if (testoFeedbackNutrizionale != null)
            testoFeedbackNutrizionale.text = feedbackNutrizionale;
        
        if (testoSostenibilitaPunteggio != null)
            testoSostenibilitaPunteggio.text = $"{punteggioSostenibilita:F0}%";
        if (testoFeedbackSostenibilita != null)
            testoFeedbackSostenibilita.text = feedbackSostenibilita;
        
        // The panel is activated before the bars are filled. Each bar receives the score as a
        // fraction from 0 to 1.
        pannelloRisultato.SetActive(true);
        
        if (barraNutrizionale != null) barraNutrizionale.AttivaBarra(punteggioNutrizionale / 100f);
        if (barraSostenibilita != null) barraSostenibilita.AttivaBarra(punteggioSostenibilita / 100f);

        // The sound and the medal depend only on the nutrition score.
        RiproduciAudioPerPunteggio(punteggioNutrizionale);
        AttivaMedagliaPerPunteggio(punteggioNutrizionale);
        
        // Attiviamo i coriandoli se il punteggio nutrizionale è alto
        if (punteggioNutrizionale >= punteggioAttivazioneCoriandoli)
        {
            if (coriandoli1 != null) coriandoli1.SetActive(true);
            if (coriandoli2 != null) coriandoli2.SetActive(true);
        }
    }
    
    private string OttieniFeedbackNutrizionale(float p)
    {
        // Bands are checked from the highest down, so each score gets the first message whose
        // lower bound it reaches.
        if (p >= 80f) return "Ottimo! Hai creato un menù equilibrato e completo. Il tuo corpo ti ringrazia!";
        if (p >= 60f) return "Buono! Hai scelto bene, aggiungi solo un po' più di frutta o verdura.";
        if (p >= 40f) return "Da migliorare: prova a bilanciare meglio i dolci con cibi freschi.";
        return "Il tuo menù è sbilanciato: riprova aggiungendo più varietà e alimenti naturali.";
    }
    
    private string OttieniFeedbackSostenibilita(float p)
    {
        // The sustainability score uses its own bands at 80 and 50.
        if (p >= 80f) return "Scelte eccellenti per il pianeta! Ami la natura e si vede.";
        if (p >= 50f) return "Buon impegno, ma prova a ridurre i prodotti confezionati.";
        return "Attenzione: questo menù ha un alto impatto ambientale. Scegli cibi freschi!";
    }

    private void RiproduciAudioPerPunteggio(float punteggio)
    {
        if (audioSource == null) return;
        foreach (AudioRange range in audioRanges)
        {
            // The first range containing the score plays its clip and ends the search. If a
            // matching range has no clip, or no range matches, nothing plays.
            if (punteggio >= range.minPunteggio && punteggio <= range.maxPunteggio)
            {
                if (range.clip != null) audioSource.PlayOneShot(range.clip);
                return;
            }
        }
    }
    
    private void AttivaMedagliaPerPunteggio(float punteggio)
    {
        // Clears any medal shown earlier so that only the new one remains visible.
        DisattivaTutteLeMedaglie();
        foreach (MedagliaConfig medaglia in medaglieConfig)
        {
            // The extra 0.1 lets a score just above a band's maximum still match. For example,
            // 59.95 fits a band ending at 59.9. The first band that matches wins.
            if (punteggio >= medaglia.minPunteggio && punteggio <= (medaglia.maxPunteggio + 0.1f))
            {
                if (medaglia.medagliaGameObject != null) medaglia.medagliaGameObject.SetActive(true);
                return;
            }
        }
    }
    
    /// <summary>
    /// Used both in Awake and before a medal is chosen.
    /// </summary>
    private void DisattivaTutteLeMedaglie()
    {
        foreach (MedagliaConfig medaglia in medaglieConfig)
            if (medaglia.medagliaGameObject != null) medaglia.medagliaGameObject.SetActive(false);
    }
}
