/*
 * Runs the orchard's season flow: the player picks a season (or a random one) on a starting panel,
 * a transition plays, and once the screen is covered the season is stored in GameManager, the
 * background and season icon are swapped and the game objects replace the panel. The in-game
 * season icon runs the same path with the current season but ends back on the selection panel.
 * transizioneInCorso lets only one transition run at a time and is cleared in the completion
 * callback, or at once when no transition controller is linked. The first start of play also
 * schedules a tutorial popup.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SeasonSelectorUI : MonoBehaviour
{
    [Header("Transizione Stagioni")]
    [SerializeField] private SeasonTransitionController transitionController;

    [Header("Pulsante Icona Stagione (Gioco)")]
    [SerializeField] private Button pulsanteIconaStagione; // Associa il tuo tasto qui

    [Header("Icone Stagione UI (Pannello Destra)")]
    [SerializeField] private Image iconaStagioneBackground_UI; // L'immagine rosa sopra le condizioni meteo
    [SerializeField] private Sprite iconaPrimavera;
    [SerializeField] private Sprite iconaEstate;
    [SerializeField] private Sprite iconaAutunno;
    [SerializeField] private Sprite iconaInverno;

    [Header("Configurazione Sfondo Orto (Scena)")]
    [SerializeField] private SpriteRenderer rendererSfondoOrto;
    [SerializeField] private Sprite bgPrimavera;
    [SerializeField] private Sprite bgEstate;
    [SerializeField] private Sprite bgAutunno;
    [SerializeField] private Sprite bgInverno;

    [Header("Elementi Stato Iniziale")]
    [SerializeField] private GameObject sfondoIniziale;
    [SerializeField] private GameObject pannelloSelezioneStagione;

    [Header("Elementi Stato di Gioco")]
    [SerializeField] private GameObject sfondoGioco;
    [SerializeField] private GameObject slotPianta;
    [SerializeField] private GameObject slotArbusto;
    [SerializeField] private GameObject slotAlbero;
    [SerializeField] private GameObject pulsanteVaiAllaDispensa;
    [SerializeField] private GameObject sistemaTastoHome;
    [SerializeField] private GameObject contatoriDispensaGO;

    /// <summary>
    /// Set in ImpostaStagione and cleared only after LogicaDopoTransizione has run, so it stays
    /// true for as long as the transition controller has not called back.
    /// </summary>
    private bool transizioneInCorso = false;
    /// <summary>
    /// Remembers whether the pantry button was visible when the game objects were hidden, so
    /// SetStatoGioco(true) can bring it back.
    /// </summary>
    private bool pulsanteDispensaComparso = false;

    [Header("Popup Tutorial")]
    [SerializeField] private Sprite[] immagineTutorialOrto;
    /// <summary>
    /// Key passed to GameManager to record that the orchard tutorial has already been shown.
    /// </summary>
    private const string TUTORIAL_Orto_ID = "Tutorial_Orto_Intro";

    void Start()
    {
        // Re-entering the scene with a game already active skips the selection panel and rebuilds
        // the view from the season stored in GameManager.
        if (GameManager.instance != null && GameManager.instance.isGameActive)
        {
            // Se il gioco è già attivo, salta la schermata iniziale
            SetStatoIniziale(false);
            SetStatoGioco(true);

            // Applica sfondo e icona corretti
            CambiaSfondoOrto(GameManager.instance.stagioneCorrente);
            AggiornaIconaStagione(GameManager.instance.stagioneCorrente);

            // Ripristina la UI dei semi
            if (SeedSelectionUI.instance != null)
                SeedSelectionUI.instance.ApriFinestra(true);
        }
        else
        {
            // Non sta giocando, mostra la scelta stagione
            SetStatoIniziale(true);
            SetStatoGioco(false);
        }

        // Aggiungo il listener al bottone dinamicamente
        if (pulsanteIconaStagione != null)
        {
            // Added in code rather than in the Inspector, so clicking the in-game icon goes
            // through TornaASelezioneStagione and its transition guard.
            pulsanteIconaStagione.onClick.AddListener(TornaASelezioneStagione);
        }
    }

    // Metodi chiamati dai pulsanti per scegliere la stagione!!!!!
    public void SelezionaPrimavera() { ImpostaStagione(Stagione.Primavera, true); }
    public void SelezionaEstate() { ImpostaStagione(Stagione.Estate, true); }
    public void SelezionaAutunno() { ImpostaStagione(Stagione.Autunno, true); }
    public void SelezionaInverno() { ImpostaStagione(Stagione.Inverno, true); }
    /// <summary>
    /// The int overload of Range excludes the upper bound, so the value is 0, 1, 2 or 3 before
    /// being cast to Stagione.
    /// </summary>
    public void SelezionaRandom() { ImpostaStagione((Stagione)UnityEngine.Random.Range(0, 4), true); }

    // Metodo per l'icona In-Game
    public void TornaASelezioneStagione()
    {
        // Ignoring clicks here also keeps the seed window from being closed while a transition is
        // already running.
        if (transizioneInCorso) return;

        // Chiudo i semi
        if (SeedSelectionUI.instance != null) { SeedSelectionUI.instance.ChiudiFinestra(); }

        // Avvio transizione verso il menu di scelta, senza iniziare realmente il gioco
        if (GameManager.instance != null)
        {
            // Replays the current season's transition with false, so the season stays the same and
            // the selection panel is shown instead of play starting.
            ImpostaStagione(GameManager.instance.stagioneCorrente, false);
        }
    }

    // Centro di smistamento
    private void ImpostaStagione(Stagione stagioneScelta, bool staIniziandoIlGioco)
    {
        // Repeated here because the season buttons call this method directly, without passing
        // through TornaASelezioneStagione.
        if (transizioneInCorso)
        {
            return;
        }
        transizioneInCorso = true;

        // Mapping per l'animazione della transizione
        int animIndex = 0;
        // Maps seasons to the 1 to 4 index that SeasonTransitionController.PlayTransitionSound
        // also reads, e.g. Autunno gives 3 and plays soundAutunno; 0 is left only for a value not
        // listed.
        switch (stagioneScelta)
        {
            case Stagione.Primavera: animIndex = 1; break;
            case Stagione.Estate: animIndex = 2; break;
            case Stagione.Autunno: animIndex = 3; break;
            case Stagione.Inverno: animIndex = 4; break;
        }

        // Hidden straight away so no other season button can be pressed while the animation runs.
        pannelloSelezioneStagione.SetActive(false);

        if (transitionController != null)
        {
            transitionController.gameObject.SetActive(true);
            // The callback runs only when the controller's EseguiCambioScena fires, so the scene
            // swap happens behind the covered screen and the guard is released afterwards.
            transitionController.PlayTransition(animIndex, () => {
                LogicaDopoTransizione(stagioneScelta, staIniziandoIlGioco);
                transizioneInCorso = false;
            });
        }
        else
        {
            // Without a controller the swap happens in the same frame, with no animation.
            LogicaDopoTransizione(stagioneScelta, staIniziandoIlGioco);
            transizioneInCorso = false;
        }
    }
    private void LogicaDopoTransizione(Stagione stagioneScelta, bool staIniziandoIlGioco)
    {
        if (GameManager.instance != null)
        {
            // isGameActive is set to true on both paths, including the return to the selection
            // panel.
            GameManager.instance.stagioneCorrente = stagioneScelta;
            GameManager.instance.isGameActive = true;
        }

        CambiaSfondoOrto(stagioneScelta);
        AggiornaIconaStagione(stagioneScelta);

        // True when a season button was pressed (start play); false when coming from the in-game
        // icon (back to selection).
        if (staIniziandoIlGioco)
        {
            SetStatoIniziale(false);
            SetStatoGioco(true);
            SeedSelectionUI.instance.ApriFinestra(true);
            StartCoroutine(GestisciPopupIniziale());
        }
        else
        {
            // Torniamo indietro alla scelta della stagione
            SetStatoGioco(false);
            SetStatoIniziale(true);
        }
    }
    private IEnumerator GestisciPopupIniziale()
    {
        // WaitForSeconds uses scaled time, so the check runs 1.1 scaled seconds after play starts.
        yield return new WaitForSeconds(1.1f);
        if (GameManager.instance != null && !GameManager.instance.HaGiaVistoTutorial(TUTORIAL_Orto_ID))
        {
            if (immagineTutorialOrto != null && immagineTutorialOrto.Length > 0 && PopupManager.instance != null)
            {
                PopupManager.instance.MostraPopup(immagineTutorialOrto);
            }
            // Marked as seen even when the popup could not be shown (no images or no
            // PopupManager), so it is not tried again later.
            GameManager.instance.SegnaTutorialComeVisto(TUTORIAL_Orto_ID);
        }
    }

    private void CambiaSfondoOrto(Stagione stagione)
    {
        // With no renderer linked nothing changes; a season not listed below also leaves the
        // current sprite in place.
        if (rendererSfondoOrto == null) return;

        switch (stagione)
        {
            case Stagione.Primavera: rendererSfondoOrto.sprite = bgPrimavera; break;
            case Stagione.Estate: rendererSfondoOrto.sprite = bgEstate; break;
            case Stagione.Autunno: rendererSfondoOrto.sprite = bgAutunno; break;
            case Stagione.Inverno: rendererSfondoOrto.sprite = bgInverno; break;
        }
    }

    private void AggiornaIconaStagione(Stagione stagione)
    {
        // Starts as null, so a season not listed clears the icon's sprite rather than keeping the
        // old one.
        Sprite iconaDaMettere = null;
        switch (stagione)
        {
            case Stagione.Primavera: iconaDaMettere = iconaPrimavera; break;
            case Stagione.Estate: iconaDaMettere = iconaEstate; break;
            case Stagione.Autunno: iconaDaMettere = iconaAutunno; break;
            case Stagione.Inverno: iconaDaMettere = iconaInverno; break;
        }

        if (iconaStagioneBackground_UI != null)
            iconaStagioneBackground_UI.sprite = iconaDaMettere;
    }

    /// <summary>
    /// Toggles the two selection-screen objects; each unlinked field is skipped.
    /// </summary>
    private void SetStatoIniziale(bool attivo)
    {
        if (sfondoIniziale != null) sfondoIniziale.SetActive(attivo);
        if (pannelloSelezioneStagione != null) pannelloSelezioneStagione.SetActive(attivo);
    }

    /// <summary>
    /// Toggles every game-screen object together; each unlinked field is skipped.
    /// </summary>
    private void SetStatoGioco(bool attivo)
    {
        if (sfondoGioco != null) sfondoGioco.SetActive(attivo);
        if (slotPianta != null) slotPianta.SetActive(attivo);
        if (slotArbusto != null) slotArbusto.SetActive(attivo);
        if (slotAlbero != null) slotAlbero.SetActive(attivo);
        if (sistemaTastoHome != null) sistemaTastoHome.SetActive(attivo);
        if (pulsanteIconaStagione != null) pulsanteIconaStagione.gameObject.SetActive(attivo);
        if (contatoriDispensaGO != null) contatoriDispensaGO.SetActive(attivo);
        // Il pulsante della dispensa lo accende OrtoUIManager alla soglia: col menu delle stagioni si
        // nasconde e, tornando in gioco, ricompare solo se era già comparso
        if (pulsanteVaiAllaDispensa != null)
        {
            if (!attivo)
            {
                // On a return from play isGameActive is already true, so a visible button is
                // remembered as true and shown again; when Start hides the game with isGameActive
                // false it stays hidden until OrtoUIManager turns it on.
                pulsanteDispensaComparso = pulsanteVaiAllaDispensa.activeSelf && GameManager.instance != null && GameManager.instance.isGameActive;
                pulsanteVaiAllaDispensa.SetActive(false);
            }
            else if (pulsanteDispensaComparso) pulsanteVaiAllaDispensa.SetActive(true);
        }
    }
}
