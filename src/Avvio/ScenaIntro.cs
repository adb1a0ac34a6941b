using UnityEngine;
using UnityEngine.UI;
using static Costruzione;
using static Risorse;

/// <summary>
/// IntroScene: i gestori persistenti, la schermata iniziale con il carosello delle istruzioni, le
/// impostazioni, l'uscita e la musica dell'intro con il suo ciclo.
/// </summary>
public static class ScenaIntro
{
    public static void Costruisci()
    {
        // Persistenti: sopravvivono ai cambi di scena
        Aggiungi<GameManager>(Crea("GameManager"));
        Aggiungi<AudioManager>(Crea("AudioManager"),
            ("clickSuono", Suono("click")), ("erroreSuono", Suono("errore")), ("successoSuono", Suono("successo")), ("popUpSuono", Suono("popup")),
            ("seminaSuono", Suono("semina")), ("maturazioneSuono", Suono("maturazione")), ("raccoltaSuono", Suono("raccolta")),
            ("aggiungiListaSuono", Suono("aggiungi_lista")), ("dragStartSuono", Suono("presa")), ("dropSuono", Suono("rilascio")), ("removeSuono", Suono("rimozione")));
        Aggiungi<CursorManager>(Crea("CursorManager"), ("cursorDefault", Cursore("cursore")), ("cursorDrag", Cursore("cursore_busta")), ("cursorDrop", Cursore("cursore_mano")));

        GameObject canvas = Base(out Transition_Manager transizione);
        Aggiungi<AspectRatioEnforcer>(Camera.main.gameObject);

        GameObject musica = Crea("MusicaIntro");
        SeamlessLoopManager ciclo = Aggiungi<SeamlessLoopManager>(musica, ("timeA", 0f), ("timeB", 2f), ("timeC", 12f));
        musica.GetComponent<AudioSource>().clip = Suono("musica_intro", 15f);
        musica.GetComponent<AudioSource>().playOnAwake = false;

        SpriteRenderer logo = Disegno("Logo", null, "logo");
        Aggiungi<ObjectPositioner>(logo.gameObject, ("posizioneOrizzontalePercentuale", 0.5f), ("posizioneVerticalePercentuale", 0.75f));

        // "inizia" fa partire anche la coda della musica dell'intro
        Button inizia = Pulsante("Inizia", canvas, "inizia", ciclo.TriggerOutro, SoundType.Custom);
        inizia.GetComponent<UISound>().customClip = Suono("inizia");
        inizia.gameObject.AddComponent<AnimationUI>();

        GameObject istruzioni = Crea("PannelloIstruzioni", canvas);
        InstructionCarousel carosello = Aggiungi<InstructionCarousel>(istruzioni,
            ("centerImage", Figura("Istruzione", istruzioni)), ("transitionManager", transizione),
            ("slides", new[] { Immagine("istruzioni_1", 1600, 900), Immagine("istruzioni_2", 1600, 900), Immagine("istruzioni_3", 1600, 900) }),
            ("prevButton", Pulsante("Indietro", istruzioni, "<")), ("nextButton", Pulsante("Avanti", istruzioni, ">")),
            ("startGameButton", Pulsante("Gioca", istruzioni, "Gioca!", null, SoundType.Successo)));

        Aggiungi<IntroScreenManager>(Crea("IntroScreenManager"), ("logo", logo.gameObject), ("startButton", inizia), ("instructionsPanel", istruzioni),
            ("carousel", carosello), ("transitionManager", transizione), ("gameSceneName", "Orto"));

        GameObject impostazioni = Crea("PannelloImpostazioni", canvas, false);
        Testo("TitoloImpostazioni", impostazioni, "Impostazioni");
        Testo("EtichettaMusica", impostazioni, "Musica");
        Slider volumeMusica = Crea("VolumeMusica", impostazioni).AddComponent<Slider>();
        Testo("EtichettaEffetti", impostazioni, "Effetti");
        Slider volumeEffetti = Crea("VolumeEffetti", impostazioni).AddComponent<Slider>();
        Toggle saltaTutorial = Crea("SaltaTutorial", impostazioni).AddComponent<Toggle>();
        Testo("Etichetta", saltaTutorial.gameObject, "Salta i tutorial");
        MenuImpostazioni menu = Aggiungi<MenuImpostazioni>(impostazioni, ("sliderMusica", volumeMusica), ("sliderSFX", volumeEffetti),
            ("toggleSkipTutorial", saltaTutorial), ("pulsanteChiudi", Pulsante("ChiudiImpostazioni", impostazioni, "Chiudi", null, null)));
        Pulsante("Impostazioni", canvas, "Impostazioni", menu.ApriMenu, null);

        AppController app = Aggiungi<AppController>(Crea("AppController"));
        Pulsante("Esci", canvas, "Esci", app.ChiudiGioco);
    }
}
