/*
 * Checks scoring in the evaluation scene, its percentages and feedback, the animated bars, the
 * medals and confetti, and where its two buttons lead. Giudica loads the scene on its own, without
 * GameManager, and scores a meal by calling CalcolaPunteggi directly. The other tests reach the
 * scene through VaiA with pastoCompostoFinale already set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Valutazione: punteggi, barre, medaglie e il menù che segue
public class ValutazioneTest : Partita
{
    // La scena da sola, senza GameManager, e un pasto da giudicare
    private static void Giudica(params IngredienteData[] pasto)
    {
        // The scene is loaded only once, so further calls within a test score it again in place.
        if (Player.SceneName != "Valutazione") Gioca("", "Valutazione");
        Componente<ValutazioneManager>("ValutazioneManager").CalcolaPunteggi(pasto.ToList());
    }

    [Fact]
    public void LaValutazioneMostraPunteggiBarreEMedaglia()
    {
        Gioca("");
        GameManager.instance.pastoCompostoFinale = Ingredienti("Uova");
        Assert.Contains("♪ voce_scarso", VaiA("Valutazione"));
        // A meal of just Uova scores 16% for nutrition and 12% for sustainability, which gives the
        // bronze medal and no confetti.
        Assert.Equal("16%", Testo("PunteggioNutrizionale"));
        Assert.Equal("Il tuo menù è sbilanciato: riprova aggiungendo più varietà e alimenti naturali.", Testo("FeedbackNutrizionale"));
        Assert.Equal("12%", Testo("PunteggioSostenibilita"));
        Assert.Equal("Attenzione: questo menù ha un alto impatto ambientale. Scegli cibi freschi!", Testo("FeedbackSostenibilita"));
        Assert.True(Attivo("MedagliaBronzo"));
        Assert.False(Attivo("MedagliaArgento"));
        Assert.False(Attivo("Coriandoli1"));

        string stampato = Esegui("wait 1.6");
        Assert.Contains("♪ barra_bassa", stampato);
        // At 1.6 s the low-bar sound has played and the bar is still scaled above 1.
        Assert.True(Trova("BarraNutrizionale").transform.localScale.x > 1f);
        Esegui("wait 0.4");
        // By 2.0 s the fills match the percentages to two decimals and the scale is back to 1.
        Assert.Equal(0.16f, Componente<UnityEngine.UI.Image>("BarraNutrizionale/Riempimento").fillAmount, 2);
        Assert.Equal(0.12f, Componente<UnityEngine.UI.Image>("BarraSostenibilita/Riempimento").fillAmount, 2);
        Assert.Equal(1f, Trova("BarraNutrizionale").transform.localScale.x);
    }

    [Fact]
    public void IConfezionatiPerdonoPuntiEOgniCategoriaHaIlSuoPeso()
    {
        Giudica(Ingredienti("Pasta", "Mela").ToArray());
        Assert.Equal("36%", Testo("PunteggioNutrizionale"));
        Assert.Equal("36%", Testo("PunteggioSostenibilita"));

        // Instantiate makes a copy, so setting the packaged flag does not touch the shared Mela
        // asset.
        IngredienteData melaConfezionata = Object.Instantiate(Ingrediente("Mela"));
        melaConfezionata.èConfezionato = true;
        Giudica(Ingrediente("Pasta"), melaConfezionata);
        // Packaging the Mela lowers the scores from 36/36 to 33/28, costing 3 points of nutrition
        // and 8 of sustainability.
        Assert.Equal("33%", Testo("PunteggioNutrizionale"));
        Assert.Equal("28%", Testo("PunteggioSostenibilita"));
    }

    [Fact]
    public void IDolciOltreLaFrequenzaTolgonoEquilibrioMaMaiSottoZero()
    {
        Giudica(Ingredienti("Mela", "Biscotti").ToArray());
        Assert.Equal("24%", Testo("PunteggioNutrizionale"));
        Giudica(Ingredienti("Mela", "Biscotti", "Biscotti").ToArray());
        // Adding a second Biscotti drops nutrition from 24% to 20%.
        Assert.Equal("20%", Testo("PunteggioNutrizionale"));
    }

    [Fact]
    public void UnMenùCompletoFaCentoConOroECoriandoli()
    {
        // This fourteen-item menu reaches 100% on both scores, which gives gold and both confetti.
        Giudica(Ingredienti("Mela", "Mela", "Mela", "Mela", "Mela", "Pasta", "Pasta", "Pasta", "Pollo", "Piselli", "Latte", "Latte", "Olio", "Olio").ToArray());
        Assert.Equal("100%", Testo("PunteggioNutrizionale"));
        Assert.Equal("100%", Testo("PunteggioSostenibilita"));
        Assert.StartsWith("Ottimo!", Testo("FeedbackNutrizionale"));
        Assert.StartsWith("Scelte eccellenti", Testo("FeedbackSostenibilita"));
        Assert.True(Attivo("MedagliaOro"));
        Assert.True(Attivo("Coriandoli1"));
        Assert.True(Attivo("Coriandoli2"));

        Giudica(Ingredienti("Mela", "Pasta", "Pollo", "Latte").ToArray());
        // Four items score 66%, which gives silver and the "Buono!" feedback.
        Assert.Equal("66%", Testo("PunteggioNutrizionale"));
        Assert.StartsWith("Buono!", Testo("FeedbackNutrizionale"));
        Assert.StartsWith("Buon impegno", Testo("FeedbackSostenibilita"));
        Assert.True(Attivo("MedagliaArgento"));
        Assert.False(Attivo("MedagliaOro"));
    }

    [Fact]
    public void DopoLaValutazioneSiTornaAllOrtoAzzeratoOAllaDispensa()
    {
        Gioca("");
        GameManager.instance.inventarioDispensa.Add(Ingrediente("Mela"));
        GameManager.instance.pastoCompostoFinale = Ingredienti("Mela");
        VaiA("Valutazione");
        Esegui("click Info");
        Assert.True(Attivo("PopupInfo"));
        Esegui("click ChiudiInfo");
        Assert.False(Attivo("PopupInfo"));

        Esegui("click TornaAllaDispensa\nwait 1.2");
        Assert.Equal("Dispensa", Player.SceneName);
        // Going back to the pantry keeps the inventory.
        Assert.Single(GameManager.instance.inventarioDispensa);
        VaiA("Valutazione");
        Esegui("click TornaAllOrto\nwait 1.2");
        Assert.Equal("Orto", Player.SceneName);
        // Going back to the garden empties both the inventory and the final meal.
        Assert.Empty(GameManager.instance.inventarioDispensa);
        Assert.Empty(GameManager.instance.pastoCompostoFinale);
    }
}
