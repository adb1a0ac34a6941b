using System.Collections.Generic;
using UnityEngine;
using static Costruzione;
using static Risorse;

/// <summary>
/// Valutazione: i punteggi di nutrizione e sostenibilità con le loro barre, le medaglie, i coriandoli
/// e il menù per tornare all'orto o alla dispensa.
/// </summary>
public static class ScenaValutazione
{
    public static void Costruisci()
    {
        GameObject canvas = Base(out Transition_Manager transizione);
        Comuni(canvas, transizione, "musica_valutazione");

        GameObject risultato = Crea("PannelloRisultato", canvas, false);
        Testo("TitoloNutrizione", risultato, "Nutrizione");
        ProgressBar nutrizione = Barra("BarraNutrizionale", risultato);
        Testo("TitoloSostenibilita", risultato, "Sostenibilità");
        ProgressBar sostenibilita = Barra("BarraSostenibilita", risultato);
        List<ValutazioneManager.MedagliaConfig> medaglie = new List<ValutazioneManager.MedagliaConfig>();
        foreach ((string nome, float min, float max) in new[] { ("Oro", 75f, 100f), ("Argento", 50f, 75f), ("Bronzo", 0f, 50f) })
        {
            GameObject medaglia = Figura("Medaglia" + nome, risultato, "medaglia_" + nome.ToLower()).gameObject;
            medaglie.Add(new ValutazioneManager.MedagliaConfig { nome = nome, medagliaGameObject = medaglia, minPunteggio = min, maxPunteggio = max });
        }
        Aggiungi<ValutazioneManager>(Crea("ValutazioneManager"), ("pannelloRisultato", risultato),
            ("testoPunteggioNutrizionale", Testo("PunteggioNutrizionale", risultato, "")), ("testoFeedbackNutrizionale", Testo("FeedbackNutrizionale", risultato, "")),
            ("barraNutrizionale", nutrizione), ("testoSostenibilitaPunteggio", Testo("PunteggioSostenibilita", risultato, "")),
            ("testoFeedbackSostenibilita", Testo("FeedbackSostenibilita", risultato, "")), ("barraSostenibilita", sostenibilita),
            ("coriandoli1", Figura("Coriandoli1", canvas, "coriandoli", false).gameObject), ("coriandoli2", Figura("Coriandoli2", canvas, "coriandoli", false).gameObject),
            ("audioRanges", new List<ValutazioneManager.AudioRange>
            {
                new ValutazioneManager.AudioRange { nome = "Scarso", minPunteggio = 0f, maxPunteggio = 50f, clip = Suono("voce_scarso", 3f) },
                new ValutazioneManager.AudioRange { nome = "Medio", minPunteggio = 50f, maxPunteggio = 75f, clip = Suono("applausi", 3f) },
                new ValutazioneManager.AudioRange { nome = "Ottimo", minPunteggio = 75f, maxPunteggio = 100f, clip = Suono("fanfara", 3f) }
            }),
            ("medaglieConfig", medaglie));

        GameObject popupInfo = Crea("PopupInfo", canvas, false);
        Testo("TestoInfo", popupInfo, "La nutrizione guarda varietà, qualità ed equilibrio del menù; la sostenibilità premia i cibi freschi e non confezionati.");
        MenuController menu = Aggiungi<MenuController>(Crea("MenuController"), ("transitionManager", transizione), ("popupPanel", popupInfo));
        Pulsante("ChiudiInfo", popupInfo, "Chiudi", menu.ChiudiPopup);
        Pulsante("Info", canvas, "Info", menu.ApriPopup, SoundType.PopUp);
        Pulsante("TornaAllOrto", canvas, "Nuovo orto", menu.TornaAlOrtoResettato);
        Pulsante("TornaAllaDispensa", canvas, "Torna alla dispensa", menu.TornaAllaDispensaResettata);
    }

    // Barra che si riempie col punteggio, con un suono per fascia e la pulsazione del contenitore
    private static ProgressBar Barra(string nome, GameObject padre)
    {
        GameObject barra = Crea(nome, padre);
        return Aggiungi<ProgressBar>(barra, ("fillImage", Figura("Riempimento", barra, "barra")), ("barContainer", barra),
            ("audioRanges", new List<ProgressBar.AudioRange>
            {
                new ProgressBar.AudioRange { nome = "Bassa", minPunteggio = 0f, maxPunteggio = 50f, clip = Suono("barra_bassa") },
                new ProgressBar.AudioRange { nome = "Media", minPunteggio = 50f, maxPunteggio = 75f, clip = Suono("barra_media") },
                new ProgressBar.AudioRange { nome = "Alta", minPunteggio = 75f, maxPunteggio = 100f, clip = Suono("barra_alta") }
            }));
    }
}
