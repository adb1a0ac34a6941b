/*
 * Exercises the garden scene from season choice to harvest. Runs usually begin with AllOrto or
 * InPrimavera, so the commands start in Orto or in spring with both tutorial pages closed. The
 * tests read GameManager.instance, SeedSelectionUI.instance and on-screen objects found by name.
 * They cover season art, the seed catalogue and the out-of-season packaged offer, growth and
 * harvest timing, wrong-type and full-storage blocks, the pantry button threshold, tutorial popups
 * and the skip setting, and the tooltip.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Orto: stagioni, semi, semina e raccolta, contatori, popup dei tutorial e suggerimenti
public class OrtoTest : Partita
{
    [Fact]
    public void LaStagioneSceltaCambiaSfondoEIconaDietroLeFoglie()
    {
        // The 1 s wait covers the leaves transition whose sound is printed.
        string stampato = Gioca(AllOrto + "click Estate\nwait 1");
        Assert.Contains("♪ foglie_estate", stampato);
        Assert.Equal(Stagione.Estate, GameManager.instance.stagioneCorrente);
        Assert.Equal("orto_estate", Sprite("SfondoOrto"));
        Assert.Equal("icona_estate", Sprite("IconaStagione"));
        Assert.False(Attivo("SceltaStagione"));
        Assert.True(Attivo("FinestraSemi"));

        // The season icon reopens the choice and hides the seeds window until a season is picked
        // again.
        Esegui("click IconaStagione\nwait 1");
        Assert.True(Attivo("SceltaStagione"));
        Assert.False(Attivo("FinestraSemi"));
        Esegui("click Casuale\nwait 1");
        Assert.True(Attivo("FinestraSemi"));
    }

    [Fact]
    public void UnSemeFuoriStagioneVaInDispensaConfezionato()
    {
        Gioca(InPrimavera + "click Ortaggi\nclick Pomodoro");
        Assert.Equal("ORTAGGI", Testo("TitoloCategoria"));
        // The vegetable grid holds six children.
        Assert.Equal(6, Trova("GrigliaSemi").transform.Cast<Transform>().Count());
        // The description shown is the asset's own cartaIdentitaSeme text.
        Assert.Equal(Ingrediente("Pomodoro").cartaIdentitaSeme, Testo("DescrizioneSeme"));
        Esegui("click Pianta");
        // Planting an out-of-season seed shows the warning and leaves no seed in hand.
        Assert.True(Attivo("AvvisoStagione"));
        Assert.False(SeedSelectionUI.instance.HaSemeInMano());

        Esegui("click AggiungiConfezionato\nwait 1");
        IngredienteData aggiunto = GameManager.instance.inventarioDispensa.Single();
        Assert.Equal("Pomodoro", aggiunto.nomeIngrediente);
        Assert.True(aggiunto.èConfezionato);
        // The packaged flag is set on the inventory entry while the asset keeps false, so the
        // entry is a separate object.
        Assert.False(Ingrediente("Pomodoro").èConfezionato);
        // The packaged Pomodoro is counted on the shelf counter.
        Assert.Equal("1 / 6", Testo("ContatoreScaffale"));
        // After the offer, the seed panel goes back to its welcome title.
        Assert.Equal("Benvenuto nell'orto!", Testo("NomeSeme"));
    }

    [Fact]
    public void AnnullareLOffertaTornaAlSemeSenzaAggiungere()
    {
        Gioca(InPrimavera + "click Frutta\nclick Pesca\nclick Pianta\nclick AnnullaAggiunta");
        Assert.Equal("Pesca", Testo("NomeSeme"));
        Assert.True(Attivo("Pianta"));
        Assert.Empty(GameManager.instance.inventarioDispensa);
    }

    [Fact]
    public void UnSemePiantatoCresceMaturaESiRaccoglie()
    {
        Gioca(InPrimavera + "click Frutta\nclick Fragola\nclick Pianta\nclick SpazioPianta1\nwait 3");
        // After 3 s the soil's red channel lies between 0.6 and 0.9, partway through growing.
        Assert.InRange(Componente<SpriteRenderer>("SpazioPianta1/Terreno").color.r, 0.6f, 0.9f);
        Esegui("wait 3.2");
        // At about 6.2 s the plant is ripe, yet nothing enters the pantry until it is clicked.
        Assert.True(Attivo("SpazioPianta1/Raccogli"));
        Assert.Equal("Fragola_maturo", Sprite("SpazioPianta1/Frutto"));
        Assert.Empty(GameManager.instance.inventarioDispensa);

        Esegui("click SpazioPianta1\nwait 1");
        Assert.Equal(new[] { "Fragola" }, Nomi(GameManager.instance.inventarioDispensa));
        // The harvested Fragola is counted on the fridge counter.
        Assert.Equal("1 / 6", Testo("ContatoreFrigo"));
        Assert.True(Attivo("FinestraSemi"));
        Assert.False(Attivo("SpazioPianta1/Frutto"));
    }

    [Fact]
    public void RaccogliendoDuranteIlPopIlFruttoNascostoNonPulsa()
    {
        // The harvest click comes at 6.1 s, right as the fruit appears.
        Gioca(InPrimavera + "click Frutta\nclick Fragola\nclick Pianta\nclick SpazioPianta1\nwait 6.1\nclick SpazioPianta1\nwait 1.5");
        Assert.Equal(new[] { "Fragola" }, Nomi(GameManager.instance.inventarioDispensa));
        // transform.Find is used because Trova cannot return the fruit once it is inactive (Attivo
        // relies on that); its scale must be back at 1.
        Assert.Equal(1f, Trova("SpazioPianta1").transform.Find("Frutto").localScale.x);
    }

    [Fact]
    public void UnoSpazioRipiantatoPrimaCheLIconaArriviTieneIlNuovoSeme()
    {
        // La lattuga e la fragola maturano insieme; l'icona della lattuga riapre i semi mentre vola quella della fragola
        Gioca(InPrimavera + "click Verdura\nclick Lattuga\nclick Pianta\nclick SpazioPianta2\nclick IconaStagione\nwait 1\nclick Primavera\nwait 1\n"
            + "click Frutta\nclick Fragola\nclick Pianta\nclick SpazioPianta1\nwait 7\nclick SpazioPianta2\nwait 0.3\nclick SpazioPianta1\nwait 0.45\n"
            + "click Legumi\nclick Piselli\nclick Pianta\nclick SpazioPianta1\nwait 1");
        // The two ripe plants are harvested in click order, lettuce first.
        Assert.Equal(new[] { "Lattuga", "Fragola" }, Nomi(GameManager.instance.inventarioDispensa));
        // The replanted space grows the Piselli normally, and no exception text is printed along
        // the way.
        Assert.DoesNotContain("Exception", Esegui("wait 7\nclick SpazioPianta1\nwait 1"));
        Assert.Equal("Piselli", GameManager.instance.inventarioDispensa.Last().nomeIngrediente);
    }

    [Fact]
    public void UnoSpazioDelTipoSbagliatoSiBloccaFinoAUnaSeminaGiusta()
    {
        Gioca(InPrimavera + "click Frutta\nclick Fragola\nclick Pianta\nclick SpazioAlbero1");
        Assert.True(Attivo("ErroreCategoria"));
        // Planting on a space of the wrong type shows ErroreCategoria and turns its soil gray.
        Assert.Equal(Color.gray, Componente<SpriteRenderer>("SpazioAlbero1/Terreno").color);
        Esegui("wait 5.1\nclick SpazioAlbero1");
        Assert.False(Attivo("ErroreCategoria"));
        // After 5.1 s the error has gone and the seed is still in hand.
        Assert.True(SeedSelectionUI.instance.HaSemeInMano());

        Esegui("click SpazioPianta2");
        Assert.False(SeedSelectionUI.instance.HaSemeInMano());
        // Planting correctly elsewhere uses up the seed and turns the blocked space's soil white
        // again.
        Assert.Equal(Color.white, Componente<SpriteRenderer>("SpazioAlbero1/Terreno").color);
    }

    [Fact]
    public void GliSpaziPieniMostranoIlPopupELoScaffaleCedePostoAiNonColtivabili()
    {
        Gioca("");
        GameManager.instance.inventarioDispensa.AddRange(Ingredienti("Pasta", "Pasta", "Pasta", "Pasta", "Pasta", "Pasta", "Pasta", "Pasta"));
        GameManager.instance.inventarioDispensa.AddRange(Ingredienti("Mela", "Mela", "Mela"));
        GameManager.instance.inventarioDispensa.AddRange(Ingredienti("Fragola", "Fragola", "Fragola", "Fragola", "Fragola", "Fragola"));
        VaiA("Orto");
        Esegui("click Primavera\nwait 1");
        // With 8 Pasta, 3 Mela and 6 Fragola seeded, the shelf counter reads 3 / 4 in white and
        // the fridge counter is red.
        Assert.Equal("3 / 4", Testo("ContatoreScaffale"));
        Assert.Equal(Color.white, Componente<TextMeshProUGUI>("ContatoreScaffale").color);
        Assert.Equal(Color.red, Componente<TextMeshProUGUI>("ContatoreFrigo").color);

        Esegui("click Verdura\nclick Lattuga\nclick Pianta");
        // A fridge seed with a full fridge shows the fridge message and gives no seed.
        Assert.True(Attivo("ScrittaFrigo"));
        Assert.False(Attivo("ScrittaDispensa"));
        Assert.False(SeedSelectionUI.instance.HaSemeInMano());
        Esegui("click ChiudiSpazio\nclick Ortaggi\nclick Patata\nclick Pianta");
        Assert.False(Attivo("PopupSpazio"));
        // A vegetable that goes to the shelf can still be planted.
        Assert.True(SeedSelectionUI.instance.HaSemeInMano());
    }

    [Fact]
    public void AllaSogliaCompareIlPulsanteDellaDispensaConIlSuoTutorial()
    {
        // Each pass adds one packaged Pesca and ends back at the seeds.
        string pesca = "click Frutta\nclick Pesca\nclick Pianta\nclick AggiungiConfezionato\nwait 1\n";
        Gioca(InPrimavera + pesca + pesca + pesca + pesca);
        // Four additions leave the fridge at 4 / 6 with the pantry button still hidden.
        Assert.Equal("4 / 6", Testo("ContatoreFrigo"));
        Assert.False(Attivo("VaiAllaDispensa"));
        Esegui(pesca);
        Assert.True(Attivo("VaiAllaDispensa"));
        // The fifth addition shows the button scaled above 1 and opens the end-of-garden tutorial.
        Assert.True(Trova("VaiAllaDispensa").transform.localScale.x > 1.01f);
        Assert.Equal("tutorial_fine_orto", Sprite("ImmaginePopup"));
        Esegui(pesca);
        Assert.Equal("6 / 6", Testo("ContatoreFrigo"));
        Assert.Equal(Color.red, Componente<TextMeshProUGUI>("ContatoreFrigo").color);
        Esegui("click IconaStagione\nwait 1");
        // The button hides while a season is being chosen and comes back afterwards.
        Assert.False(Attivo("VaiAllaDispensa"));
        Esegui("click Estate\nwait 1");
        Assert.True(Attivo("VaiAllaDispensa"));

        Esegui("click VaiAllaDispensa\nwait 1.2");
        Assert.Equal("Dispensa", Player.SceneName);
    }

    [Fact]
    public void IPopupDeiTutorialSiAlternanoAlClicSulloSfondo()
    {
        Gioca(AllOrto + "click Primavera\nwait 2");
        Assert.Equal("tutorial_orto_1", Sprite("ImmaginePopup"));
        // The first tutorial page is still scaling in, between 0.01 and 0.99.
        Assert.InRange(Trova("ImmaginePopup").transform.localScale.x, 0.01f, 0.99f);
        Esegui("wait 0.5\nclick SfondoPopup\nwait 0.1");
        // A background click during the swap leaves the image mid-scale.
        Assert.InRange(Trova("ImmaginePopup").transform.localScale.x, 0.01f, 0.99f);
        Esegui("wait 0.7");
        // After 0.7 s more, the second page is fully shown at scale 1.
        Assert.Equal("tutorial_orto_2", Sprite("ImmaginePopup"));
        Assert.Equal(1f, Trova("ImmaginePopup").transform.localScale.x);
        Esegui("click SfondoPopup\nwait 0.5");
        Assert.False(Attivo("PannelloPopup"));
    }

    [Fact]
    public void SaltandoITutorialNessunPopupENessunSegnoDiVisto()
    {
        // The setting is changed through the "set" command before reaching the garden.
        Gioca("click Impostazioni\nset SaltaTutorial true\n" + AllOrto + "click Primavera\nwait 2.5");
        Assert.False(Attivo("PannelloPopup"));
        Assert.Empty(GameManager.instance.tutorialVisti);

        Esegui("click Impostazioni");
        // The skip is turned off directly on GameManager while the settings are open.
        GameManager.instance.ImpostaSaltoTutorial(false);
        Esegui("click IconaStagione\nwait 1\nclick Estate\nwait 2.5");
        Assert.True(Attivo("PannelloPopup"));
        Esegui("click SfondoPopup\nwait 0.8\nclick SfondoPopup\nwait 0.5\nclick IconaStagione\nwait 1\nclick Estate\nwait 2.5");
        Assert.False(Attivo("PannelloPopup"));
        // Both pages were seen once, so the same season gives no popup, and only the intro id is
        // recorded.
        Assert.Equal(new[] { "Tutorial_Orto_Intro" }, GameManager.instance.tutorialVisti);
    }

    [Fact]
    public void IlSuggerimentoCompareSottoIlPuntatoreESparisce()
    {
        Gioca(InPrimavera + "mouse 960 540\nhover Frutta");
        Assert.Equal("Frutta: alberi, arbusti e piante da frutto", Testo("TestoTooltip"));
        // With the pointer at 960,540 the tooltip sits at y -30.
        Assert.Equal(-30f, Componente<RectTransform>("Tooltip").anchoredPosition.y);
        Esegui("mouse 1060 540");
        // Moving the pointer 100 px right puts the tooltip at x 100.
        Assert.Equal(100f, Componente<RectTransform>("Tooltip").anchoredPosition.x);
        Esegui("hover SpazioPianta1");
        // Hovering a plant space hides the tooltip.
        Assert.False(Attivo("Tooltip"));
    }
}
