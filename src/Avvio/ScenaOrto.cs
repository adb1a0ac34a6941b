using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Costruzione;
using static Risorse;

/// <summary>
/// Orto: scelta della stagione con la transizione delle foglie, i tre gruppi di spazi dell'orto,
/// la finestra dei semi, i contatori della dispensa e i suggerimenti sui comandi.
/// </summary>
public static class ScenaOrto
{
    public static void Costruisci()
    {
        GameObject canvas = Base(out Transition_Manager transizione);
        Aggiungi<AspectRatioEnforcer>(Camera.main.gameObject);
        GameObject sistemaHome = Comuni(canvas, transizione, "musica_orto", "ambiente_orto");

        SpriteRenderer sfondoOrto = Disegno("SfondoOrto", null, "orto_primavera");
        GameObject contatori = Crea("ContatoriDispensa", canvas);
        Image iconaDispensa = Figura("IconaDispensa", contatori, "dispensa");
        TextMeshProUGUI contatoreScaffale = Testo("ContatoreScaffale", contatori, "");
        TextMeshProUGUI contatoreFrigo = Testo("ContatoreFrigo", contatori, "");
        Button vaiAllaDispensa = Pulsante("VaiAllaDispensa", canvas, "Vai alla dispensa");
        Image iconaVolante = Figura("IconaVolante", canvas, null, false);

        // Finestra dei semi: viene prima di chi la apre all'avvio
        GameObject finestra = Crea("FinestraSemi", canvas);
        SeedSelectionUI semi = Aggiungi<SeedSelectionUI>(Crea("SeedSelectionUI"));
        Button frutta = Pulsante("Frutta", finestra, "Frutta", semi.FiltraPerFrutta);
        Button verdura = Pulsante("Verdura", finestra, "Verdura", semi.FiltraPerVerdura);
        Button legumi = Pulsante("Legumi", finestra, "Legumi", semi.FiltraPerLegumi);
        Button ortaggi = Pulsante("Ortaggi", finestra, "Ortaggi", semi.FiltraPerOrtaggi);
        GameObject info = Crea("PannelloInfo", finestra);
        GameObject avviso = Crea("AvvisoStagione", finestra, false);
        Testo("TestoAvviso", avviso, "Questo seme non è di stagione! Puoi aggiungerlo alla dispensa come prodotto confezionato.");
        GameObject conferma = Crea("ConfermaAggiungi", finestra, false);
        Pulsante("AggiungiConfezionato", conferma, "Aggiungi alla dispensa", semi.AggiungiComeConfezionato, SoundType.AggiungiLista);
        Pulsante("AnnullaAggiunta", conferma, "Annulla", semi.AnnullaAggiunta, SoundType.Errore);
        Button pianta = Pulsante("Pianta", finestra, "Pianta", semi.SelezionaSemePerPiantare);
        GameObject bottoneSeme = Player.MakePrefab(Crea("BottoneSeme"));
        bottoneSeme.AddComponent<Image>();
        bottoneSeme.AddComponent<UISound>();
        GameObject popupSpazio = Crea("PopupSpazio", canvas, false);
        Chiusura("ChiudiSpazio", popupSpazio);
        Campi(semi, ("finestraCornice", finestra), ("testoOrtoIstruzione", Testo("IstruzioneOrto", canvas, "Tocca uno spazio adatto dell'orto per piantare il seme")),
            ("contentParent", Crea("GrigliaSemi", finestra)), ("seedButtonPrefab", bottoneSeme), ("titoloCategoriaText", Testo("TitoloCategoria", finestra, "")),
            ("pannelloInfoSeme", info), ("avvisoStagioneContenitore", avviso), ("gruppoConfermaAggiungi", conferma), ("pulsantePianta", pianta),
            ("nomeInfoText", Testo("NomeSeme", info, "")), ("descrizioneTextScrollable", Testo("DescrizioneSeme", info, "")),
            ("iconaAnimata", iconaVolante.gameObject), ("destinazioneIcona", iconaDispensa.gameObject), ("tuttiIsemiDisponibili", Ingredienti),
            ("popupSpazio", popupSpazio), ("scrittaDispensa", Testo("ScrittaDispensa", popupSpazio, "Lo scaffale della dispensa è pieno!", false)),
            ("scrittaFrigo", Testo("ScrittaFrigo", popupSpazio, "Il frigorifero è pieno!", false)));

        // Un gruppo di spazi per tipo di pianta, con un solo avviso di categoria sbagliata
        GameObject errore = Crea("ErroreCategoria", null, false);
        Testo("TestoErrore", errore, "Questo seme non cresce qui: scegli uno spazio del suo tipo!");
        GameObject piante = Spazi("SpaziPiante", "SpazioPianta", TipoPianta.Pianta, 3, -2f, errore, iconaVolante, iconaDispensa);
        GameObject arbusti = Spazi("SpaziArbusti", "SpazioArbusto", TipoPianta.Arbusto, 2, 0f, errore, iconaVolante, iconaDispensa);
        GameObject alberi = Spazi("SpaziAlberi", "SpazioAlbero", TipoPianta.Albero, 2, 2f, errore, iconaVolante, iconaDispensa);

        // Scelta della stagione e transizione delle foglie: il suono e poi il cambio a schermo coperto
        GameObject foglie = Figura("FoglieStagione", canvas, "foglie", false).gameObject;
        SeasonTransitionController transizioneStagioni = Aggiungi<SeasonTransitionController>(foglie,
            ("soundPrimavera", Suono("foglie_primavera")), ("soundEstate", Suono("foglie_estate")), ("soundAutunno", Suono("foglie_autunno")), ("soundInverno", Suono("foglie_inverno")));
        foglie.GetComponent<Animator>().AddEvent("Start", 0.2f, "PlayTransitionSound", "Stagione");
        foglie.GetComponent<Animator>().AddEvent("Start", 0.8f, "EseguiCambioScena");
        Image sfondoIniziale = Figura("SfondoIniziale", canvas, "sfondo_stagioni");
        GameObject scelta = Crea("SceltaStagione", canvas);
        Testo("DomandaStagione", scelta, "In che stagione vuoi coltivare il tuo orto?");
        SeasonSelectorUI selettore = Aggiungi<SeasonSelectorUI>(Crea("SeasonSelectorUI"));
        Pulsante("Primavera", scelta, "Primavera", selettore.SelezionaPrimavera);
        Pulsante("Estate", scelta, "Estate", selettore.SelezionaEstate);
        Pulsante("Autunno", scelta, "Autunno", selettore.SelezionaAutunno);
        Pulsante("Inverno", scelta, "Inverno", selettore.SelezionaInverno);
        Pulsante("Casuale", scelta, "Casuale", selettore.SelezionaRandom);
        Button iconaStagione = Pulsante("IconaStagione", canvas, null);
        Campi(selettore, ("transitionController", transizioneStagioni), ("pulsanteIconaStagione", iconaStagione), ("iconaStagioneBackground_UI", iconaStagione.GetComponent<Image>()),
            ("iconaPrimavera", Immagine("icona_primavera")), ("iconaEstate", Immagine("icona_estate")), ("iconaAutunno", Immagine("icona_autunno")), ("iconaInverno", Immagine("icona_inverno")),
            ("rendererSfondoOrto", sfondoOrto), ("bgPrimavera", Immagine("orto_primavera")), ("bgEstate", Immagine("orto_estate")), ("bgAutunno", Immagine("orto_autunno")), ("bgInverno", Immagine("orto_inverno")),
            ("sfondoIniziale", sfondoIniziale.gameObject), ("pannelloSelezioneStagione", scelta), ("sfondoGioco", sfondoOrto.gameObject),
            ("slotPianta", piante), ("slotArbusto", arbusti), ("slotAlbero", alberi), ("sistemaTastoHome", sistemaHome), ("contatoriDispensaGO", contatori),
            ("pulsanteVaiAllaDispensa", vaiAllaDispensa.gameObject),
            ("immagineTutorialOrto", new[] { Immagine("tutorial_orto_1", 1600, 900), Immagine("tutorial_orto_2", 1600, 900) }));

        Aggiungi<OrtoUIManager>(Crea("OrtoUIManager"), ("pulsanteVaiAllaDispensa", vaiAllaDispensa), ("transitionManager", transizione),
            ("contatoriDispensaPanel", contatori), ("testoContatoreScaffale", contatoreScaffale), ("testoContatoreFrigo", contatoreFrigo),
            ("immagineTutorialFineOrto", Immagine("tutorial_fine_orto", 1600, 900)));

        GameObject suggerimento = Crea("Tooltip", canvas, false);
        Aggiungi<TooltipSystem>(Crea("TooltipSystem"), ("tooltipPanel", suggerimento), ("tooltipText", Testo("TestoTooltip", suggerimento, "")));
        Suggerimento(frutta, "Frutta: alberi, arbusti e piante da frutto");
        Suggerimento(verdura, "Verdura: foglie ed erbe aromatiche");
        Suggerimento(legumi, "Legumi: semi ricchi di proteine vegetali");
        Suggerimento(ortaggi, "Ortaggi: radici, tuberi e frutti dell'orto");
        Suggerimento(pianta, "Prendi il seme e scegli dove piantarlo");
        Suggerimento(iconaStagione, "Cambia stagione");
        Suggerimento(vaiAllaDispensa, "Porta il raccolto in dispensa");
    }

    private static GameObject Spazi(string gruppo, string nome, TipoPianta tipo, int quanti, float y, GameObject errore, Image iconaVolante, Image iconaDispensa)
    {
        GameObject spazi = Crea(gruppo);
        for (int i = 1; i <= quanti; i++)
        {
            GameObject spazio = Crea(nome + i, spazi);
            spazio.transform.position = new Vector3(2f * i - 4f, y, 0f);
            spazio.AddComponent<BoxCollider2D>();
            Aggiungi<PlantSlot>(spazio, ("mioTipo", tipo), ("spriteGenericoGO", Disegno("Terreno", spazio, "terreno").gameObject),
                ("spriteFruttoRenderer", Disegno("Frutto", spazio, null, false)), ("iconaAnimata", iconaVolante.gameObject), ("destinazioneIcona", iconaDispensa.gameObject),
                ("testoRaccogliGO", Testo("Raccogli", spazio, "Raccogli!").gameObject), ("popupErroreCategoria", errore));
        }
        return spazi;
    }

    private static void Suggerimento(Button controllo, string messaggio)
    {
        controllo.gameObject.AddComponent<TooltipTrigger>().tooltipMessage = messaggio;
    }
}
