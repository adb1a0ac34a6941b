/*
 * Drives the pantry scene through the Partita helpers: each test starts an empty run with
 * Gioca(""), seeds GameManager.instance lists or counters directly, opens the scene with VaiA,
 * then feeds click and wait commands. It asserts on sprite names, texts and button states. The
 * seeding happens between Gioca and VaiA so the scene opens with that data. The tests cover shelf
 * and fridge placement, the full-zone popup, the ingredientiExtraInseriti counter that gates
 * PassaASelezione, and menu selection with its paging.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Dispensa: sistemare scaffale e frigo, scegliere il menù
public class DispensaTest : Partita
{
    [Fact]
    public void SiSistemanoScaffaleEFrigoESiTornaAllOrto()
    {
        Gioca("");
        GameManager.instance.inventarioDispensa.Add(Ingrediente("Mela"));
        VaiA("Dispensa");
        Esegui("click Scaffale");
        Assert.Equal("Mela", Sprite("Scaffale1/Ingrediente"));
        Assert.Equal("Pasta", Sprite("Scaffale2/Ingrediente"));
        Assert.Equal("vedi_frigo", Sprite("CambiaAmbiente"));
        // Selection stays disabled here because the seeded Mela was not added through the add
        // window.
        Assert.False(Abilitato("PassaASelezione"));

        Esegui("click CambiaAmbiente");
        Assert.Equal("vedi_dispensa", Sprite("CambiaAmbiente"));
        Esegui("click Frigo7");
        // The fridge's add list offers Pollo but not the shelf item Pasta, so each storage area
        // filters its own list.
        Assert.Contains("Pollo", Testi("ElencoIngredienti"));
        Assert.DoesNotContain("Pasta", Testi("ElencoIngredienti"));
        Esegui("click Aggiungi");
        Assert.True(Attivo("FinestraAggiungi"));
        // Esegui splits on '\n' and runs each command in order: the first click picks Pollo, the
        // second confirms it.
        Esegui("click Pollo\nclick Aggiungi");
        Assert.Equal("Pollo", Sprite("Frigo7/Ingrediente"));
        Esegui("click CambiaAmbiente\nclick Scaffale5\nclick Riso\nclick Aggiungi\nclick Scaffale6");
        // Scaffale6 opens the shelf list, which again leaves out the fridge item Pollo.
        Assert.DoesNotContain("Pollo", Testi("ElencoIngredienti"));
        Esegui("click Tonno\nclick Aggiungi");
        // On the shelf the added Tonno shows its packaged sprite name, not the plain ingredient
        // name.
        Assert.Equal("Tonno_confezione", Sprite("Scaffale6/Ingrediente"));
        // Inventory order is insertion order: the seeded Mela first, then the three additions.
        Assert.Equal(new[] { "Mela", "Pollo", "Riso", "Tonno" }, Nomi(GameManager.instance.inventarioDispensa));
        // The three additions through the window (Pollo, Riso, Tonno) are what enable selection.
        Assert.True(Abilitato("PassaASelezione"));

        // Clicking a filled slot removes its ingredient and puts the "piu" sprite back in its
        // place.
        Esegui("click Scaffale1");
        Assert.Equal("piu", Sprite("Scaffale1/Piu"));
        Assert.DoesNotContain(Ingrediente("Mela"), GameManager.instance.inventarioDispensa);
        // The 1.2 s wait lets the scene change complete before SceneName is read.
        Esegui("click Indietro\nwait 1.2");
        Assert.Equal("Orto", Player.SceneName);
        Assert.True(Attivo("FinestraSemi"));
    }

    [Fact]
    public void LaZonaPienaDelFrigoMostraIlSuoPopupSenzaAggiungere()
    {
        Gioca("");
        VaiA("Dispensa");
        // Frigo5 takes the Yogurt, then clicking Frigo6 shows ScrittaPieno instead of the add
        // window, so the following Formaggio and Aggiungi clicks add nothing.
        Esegui("click Frigo\nclick Frigo5\nclick Yogurt\nclick Aggiungi\nclick Frigo6\nclick Formaggio\nclick Aggiungi");
        Assert.True(Attivo("ScrittaPieno"));
        Assert.False(Attivo("FinestraAggiungi"));
        Assert.Equal(new[] { "Yogurt" }, Nomi(GameManager.instance.inventarioDispensa));
        // Only the Yogurt addition is counted.
        Assert.Equal(1, GameManager.instance.ingredientiExtraInseriti);
    }

    [Fact]
    public void IlFrigoMetteOgniCosaNellaSuaZonaPoiDoveCEPostoPoiLaLascia()
    {
        Gioca("");
        GameManager.instance.inventarioDispensa.AddRange(Ingredienti("Fragola", "Fragola", "Fragola"));
        VaiA("Dispensa");
        Esegui("click Frigo");
        // The three strawberries fill Frigo9 and Frigo10 first, and the third moves to Frigo1,
        // while Latte and Uova still show in Frigo2 and Frigo3.
        Assert.Equal("Fragola", Sprite("Frigo9/Ingrediente"));
        Assert.Equal("Fragola", Sprite("Frigo10/Ingrediente"));
        Assert.Equal("Fragola", Sprite("Frigo1/Ingrediente"));
        Assert.Equal("Latte", Sprite("Frigo2/Ingrediente"));
        Assert.Equal("Uova", Sprite("Frigo3/Ingrediente"));

        // A second Gioca inside the same test starts over, so the twelve strawberries below are
        // not added on top of the earlier three.
        Gioca("");
        // Enumerable.Repeat adds the same asset reference twelve times.
        GameManager.instance.inventarioDispensa.AddRange(Enumerable.Repeat(Ingrediente("Fragola"), 12));
        VaiA("Dispensa");
        Esegui("click Frigo");
        // With twelve strawberries, no object named Latte or Uova is found, so the fridge's own
        // items are left out.
        Assert.False(Attivo("Latte"));
        Assert.False(Attivo("Uova"));
    }

    [Fact]
    public void TreAggiunteSbloccanoLaSelezioneEIlContatoreNonScendeSottoZero()
    {
        Gioca("");
        VaiA("Dispensa");
        Esegui("click Scaffale\nclick Scaffale1");
        // After this first click on Scaffale1 the counter reads 0, so a removal does not take it
        // below zero.
        Assert.Equal(0, GameManager.instance.ingredientiExtraInseriti);
        Esegui("click Scaffale1\nclick Riso\nclick Aggiungi\nclick Scaffale3\nclick Pane\nclick Aggiungi");
        Assert.False(Abilitato("PassaASelezione"));
        Esegui("click Scaffale4\nclick Tonno\nclick Aggiungi");
        Assert.True(Abilitato("PassaASelezione"));
        // Removing the Pane placed earlier takes the counter from 3 to 2, which disables selection
        // again.
        Esegui("click Scaffale3");
        Assert.False(Abilitato("PassaASelezione"));
        Assert.Equal(2, GameManager.instance.ingredientiExtraInseriti);
    }

    [Fact]
    public void LaSelezioneRiempieIlMenùEContinuaLoPortaAlPasto()
    {
        Gioca("");
        // Setting the counter to 3 directly unlocks PassaASelezione without placing anything.
        GameManager.instance.ingredientiExtraInseriti = 3;
        VaiA("Dispensa");
        Esegui("click Scaffale\nclick PassaASelezione\nclick Pasta");
        Assert.Equal("Pasta", Testo("NomeDettaglio"));
        Esegui("click ConfermaDettaglio\nclick CambiaAmbiente\nclick Latte\nclick ConfermaDettaglio");
        // The counter shows the chosen count out of a maximum of 10.
        Assert.Equal("2 / 10", Testo("ContatoreMenu"));
        Assert.Equal(new[] { "- Pasta", "- Latte" }, Testi("ListaMenu"));
        // Clicking an item that is already in the menu removes it from the list.
        Esegui("click Latte");
        Assert.Equal(new[] { "- Pasta" }, Testi("ListaMenu"));

        Esegui("click Indietro");
        Assert.True(Attivo("PopupConferma"));
        // Confirming the back popup empties the selection and returns to the storage view.
        Esegui("click Si");
        Assert.True(Attivo("PassaASelezione"));
        Assert.Equal(0, DispensaManager.instance.GetConteggioSelezionati());
        Esegui("click PassaASelezione\nclick Uova\nclick ConfermaDettaglio\nclick Continua\nwait 1.2");
        Assert.Equal("Pasto", Player.SceneName);
        // Only Uova reaches the meal, because the earlier Pasta selection was cleared by the
        // confirmed back.
        Assert.Equal(new[] { "Uova" }, Nomi(GameManager.instance.ingredientiSceltiPerPasto));
    }

    [Fact]
    public void IlMenùSiFermaADieciSetteAPagina()
    {
        Gioca("");
        GameManager.instance.inventarioDispensa.AddRange(Ingredienti("Riso", "Pane", "Tonno", "Mela", "Zucca", "Ceci", "Fagioli", "Biscotti"));
        GameManager.instance.ingredientiExtraInseriti = 3;
        VaiA("Dispensa");
        Esegui("click Scaffale\nclick PassaASelezione");
        // Packaged items are clicked by their packaged object names; with Pasta and Olio this
        // makes ten picks.
        foreach (string nome in new[] { "Riso", "Pane", "Tonno_confezione", "Mela", "Zucca", "Ceci", "Fagioli", "Biscotti_confezione", "Pasta", "Olio" })
            Esegui($"click {nome}\nclick ConfermaDettaglio");
        Assert.Equal("10 / 10", Testo("ContatoreMenu"));
        // Ten items at seven per page leave 10 - 7 = 3 on the last page, which is the one shown.
        Assert.Equal(new[] { "- Biscotti", "- Pasta", "- Olio" }, Testi("ListaMenu"));
        Assert.True(Attivo("PaginaIndietro"));
        Assert.False(Attivo("PaginaAvanti"));

        string stampato = Esegui("click CambiaAmbiente\nclick Latte");
        // An eleventh pick plays the error sound and opens no detail panel.
        Assert.Contains("♪ errore", stampato);
        Assert.False(Attivo("PannelloDettaglio"));
        Esegui("click PaginaIndietro");
        // The previous page holds the first seven, and the count stays at 10.
        Assert.Equal(7, Testi("ListaMenu").Count);
        Assert.True(Attivo("PaginaAvanti"));
        Assert.Equal(10, DispensaManager.instance.GetConteggioSelezionati());
    }
}
