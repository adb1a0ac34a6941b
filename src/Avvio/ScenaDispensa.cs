using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Costruzione;
using static Risorse;

/// <summary>
/// Dispensa: la scelta tra scaffale e frigo, gli spazi dei due ambienti (il frigo per zone 1-6), la
/// finestra per aggiungere, il dettaglio per la selezione e la lista del menù a pagine.
/// </summary>
public static class ScenaDispensa
{
    public static void Costruisci()
    {
        GameObject canvas = Base(out Transition_Manager transizione);
        Comuni(canvas, transizione, "musica_dispensa");

        GameObject introOggetti = Disegno("DispensaChiusa", null, "dispensa_chiusa").gameObject;
        GameObject introUI = Crea("PannelloScelta", canvas);
        Testo("DomandaScelta", introUI, "Da dove vuoi cominciare a sistemare?");
        GameObject ambienti = Crea("Ambienti");
        GameObject scaffale = Crea("AmbienteScaffale", ambienti);
        GameObject frigo = Crea("AmbienteFrigo", ambienti);
        List<DispensaSlot> slotScaffale = new List<DispensaSlot>();
        List<DispensaSlot> slotFrigo = new List<DispensaSlot>();
        for (int i = 1; i <= 12; i++)
        {
            slotScaffale.Add(Spazio("Scaffale" + i, scaffale, 0));
            slotFrigo.Add(Spazio("Frigo" + i, frigo, (i + 1) / 2));
        }

        GameObject giocoUI = Crea("InterfacciaDispensa", canvas);
        DispensaManager dispensa = Aggiungi<DispensaManager>(Crea("DispensaManager"));
        Pulsante("ApriScaffale", introUI, "Scaffale", dispensa.MostraScaffale);
        Pulsante("ApriFrigo", introUI, "Frigo", dispensa.MostraFrigo);
        Button cambiaAmbiente = Pulsante("CambiaAmbiente", giocoUI, null, dispensa.CambiaAmbiente);
        Button passaASelezione = Pulsante("PassaASelezione", giocoUI, "Passa alla selezione", dispensa.ConfermaOrganizzazione);
        Button continua = Pulsante("Continua", giocoUI, "Continua", dispensa.ProcediAllaFase3, SoundType.Successo);
        Pulsante("Indietro", giocoUI, "Indietro", dispensa.AzionePulsanteIndietro);
        GameObject foglio = Crea("FoglioLista", giocoUI);
        Testo("TitoloLista", foglio, "Il mio menù");
        GameObject rigaMenu = Player.MakePrefab(Crea("RigaMenu"));
        rigaMenu.AddComponent<TextMeshProUGUI>();
        GameObject popupConferma = Crea("PopupConferma", canvas, false);
        Testo("DomandaConferma", popupConferma, "Vuoi tornare a sistemare la dispensa? La lista del menù sarà svuotata.");
        Pulsante("Si", popupConferma, "Sì", dispensa.TornaAdOrganizzaDispensa, null);
        Chiusura("No", popupConferma, "No");
        Campi(dispensa, ("statoIntroOggetti", introOggetti), ("pannelloIntroUI", introUI), ("statoGiocoOggetti", ambienti), ("statoGiocoUI", giocoUI),
            ("ambienteScaffale", scaffale), ("ambienteFrigo", frigo), ("pulsanteCambiaAmbiente", cambiaAmbiente),
            ("pulsantePaginaIndietro", Pulsante("PaginaIndietro", foglio, "<")), ("pulsantePaginaAvanti", Pulsante("PaginaAvanti", foglio, ">")),
            ("ingredientiBase", Lista("dispensaBase")), ("slotScaffale", slotScaffale), ("slotFrigo", slotFrigo),
            ("listaItemPrefab", rigaMenu), ("contenitoreLista", Crea("ListaMenu", foglio)), ("contatoreIngredientiText", Testo("ContatoreMenu", foglio, "")),
            ("pulsanteFase3", continua), ("foglioLista", foglio), ("pulsantePassaASelezione", passaASelezione),
            ("spriteVediFrigo", Immagine("vedi_frigo")), ("spriteVediDispensa", Immagine("vedi_dispensa")), ("transitionManager", transizione),
            ("animatorDispensa", ambienti.AddComponent<Animator>()), ("animatorLista", foglio.AddComponent<Animator>()), ("popupConferma", popupConferma),
            ("immagineTutorialDispensa", new[] { Immagine("tutorial_dispensa_1", 1600, 900), Immagine("tutorial_dispensa_2", 1600, 900) }),
            ("immagineListaTutorialDispensa", new[] { Immagine("tutorial_lista", 1600, 900) }));

        // Finestra per aggiungere: elenco filtrato per ambiente e dettaglio; "Aggiungi" resta visibile
        GameObject finestra = Crea("FinestraAggiungi", canvas);
        AddIngredientUI aggiungi = Aggiungi<AddIngredientUI>(Crea("AddIngredientUI"));
        GameObject elenco = Crea("VistaLista", finestra);
        GameObject dettaglio = Crea("VistaDettaglio", finestra);
        GameObject riga = Player.MakePrefab(Crea("RigaIngrediente"));
        riga.AddComponent<Image>();
        riga.AddComponent<UISound>();
        Figura("Icona", riga);
        Testo("Nome", riga, "");
        Pulsante("TornaAllaLista", dettaglio, "Indietro", aggiungi.TornaAllaLista);
        Pulsante("ChiudiAggiungi", finestra, "Chiudi", aggiungi.ChiudiFinestra);
        GameObject popupPieno = Crea("PopupFrigoPieno", canvas, false);
        Chiusura("ChiudiPieno", popupPieno);
        Campi(aggiungi, ("finestraPanel", finestra), ("tuttiGliIngredienti", Ingredienti), ("vistaLista", elenco), ("vistaDettaglio", dettaglio),
            ("contentParent", Crea("ElencoIngredienti", elenco)), ("listItemPrefab", riga), ("iconaInfo", Figura("IconaInfo", dettaglio)),
            ("nomeInfoText", Testo("NomeInfo", dettaglio, "")), ("descrizioneInfoText", Testo("DescrizioneInfo", dettaglio, "")),
            ("pulsanteAggiungi", Pulsante("Aggiungi", finestra, "Aggiungi", aggiungi.ConfermaAggiunta, SoundType.Successo)),
            ("spriteAggiungiDispensa", Immagine("aggiungi_dispensa")), ("spriteAggiungiFrigo", Immagine("aggiungi_frigo")),
            ("popupPieno", popupPieno), ("scrittaPieno", Testo("ScrittaPieno", popupPieno, "Questa zona del frigo è piena!", false)));

        GameObject pannello = Crea("PannelloDettaglio", canvas);
        IngredientDetailUI dettaglioUI = Aggiungi<IngredientDetailUI>(Crea("IngredientDetailUI"));
        Pulsante("ConfermaDettaglio", pannello, "Aggiungi al menù", dettaglioUI.ConfermaAggiunta, null);
        Pulsante("ChiudiDettaglio", pannello, "Chiudi", dettaglioUI.ChiudiFinestra);
        Campi(dettaglioUI, ("pannelloDettaglio", pannello), ("iconaDettaglio", Figura("IconaDettaglio", pannello)),
            ("nomeDettaglioText", Testo("NomeDettaglio", pannello, "")), ("descrizioneDettaglioText", Testo("DescrizioneDettaglio", pannello, "")));
    }

    // Uno spazio della dispensa: l'ingrediente, il "+" per aggiungere e il segno per togliere
    private static DispensaSlot Spazio(string nome, GameObject ambiente, int zona)
    {
        GameObject spazio = Crea(nome, ambiente);
        spazio.AddComponent<BoxCollider2D>();
        return Aggiungi<DispensaSlot>(spazio, ("idZona", zona), ("rendererIngrediente", Disegno("Ingrediente", spazio, null)),
            ("rendererPiu", Disegno("Piu", spazio, "piu")), ("rendererRimuovi", Disegno("Rimuovi", spazio, "rimuovi", false)));
    }
}
