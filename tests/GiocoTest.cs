/*
 * Checks behaviour shared by every scene: the home button's confirmation resets the game and
 * returns to the intro, music starts at set offsets and changes with the scene, and UISound plays
 * one clip for each SoundType and nothing when its button is disabled. Assertions read the "♪"
 * lines the program prints.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Xunit;

// Ciò che vale in tutte le scene: tasto home, musica, suoni dei pulsanti
public class GiocoTest : Partita
{
    [Fact]
    public void HomeChiedeConfermaAzzeraETornaAllIntro()
    {
        Gioca(InPrimavera + "click Home");
        Assert.True(Attivo("PopupHome"));
        Esegui("click AnnullaHome");
        Assert.False(Attivo("PopupHome"));
        // Mela is added only after cancelling, so the reset after confirming can be checked by the
        // list being empty.
        GameManager.instance.inventarioDispensa.Add(Ingrediente("Mela"));

        Esegui("click Home\nclick ConfermaHome\nwait 1.2");
        Assert.Equal("IntroScene", UnityEngine.Player.SceneName);
        Assert.Empty(GameManager.instance.inventarioDispensa);
        Assert.False(GameManager.instance.isGameActive);
        // A new start after the reset goes to Orto with the season choice open again.
        Esegui("click inizia\nwait 1.2");
        Assert.Equal("Orto", UnityEngine.Player.SceneName);
        Assert.True(Attivo("SceltaStagione"));
    }

    [Fact]
    public void LaMusicaGiraDaCaBEPassaAQuellaDellaScenaDopo()
    {
        string intro = Gioca("wait 12.5\nclick inizia\nwait 12");
        // Over about 24.5 s the intro track is printed as starting from 2.0 s exactly once.
        Assert.Single(Regex.Matches(intro, "♪ musica_intro from 2.0 s"));
        string orto = Esegui("click Avanti\nclick Avanti\nclick Gioca\nwait 21");
        // The pattern requires a line break right after the track name, so the first orto start is
        // printed without an offset and the later restart with "from 2.0 s".
        Assert.Matches("♪ musica_orto\\r?\\n", orto);
        Assert.Contains("♪ musica_orto from 2.0 s", orto);
        Assert.Contains("♪ musica_dispensa", VaiA("Dispensa"));
    }

    [Fact]
    public void OgniPulsanteSuonaIlSuoTipoENullaSeDisabilitato()
    {
        Gioca("");
        GameManager.instance.pastoCompostoFinale = Ingredienti("Mela");
        VaiA("Valutazione");
        UISound suono = Componente<UISound>("Info");
        var attesi = new Dictionary<SoundType, string>
        {
            { SoundType.Click, "click" }, { SoundType.Errore, "errore" }, { SoundType.Successo, "successo" },
            { SoundType.PopUp, "popup" }, { SoundType.AggiungiLista, "aggiungi_lista" }
        };
        // Each type is set on the same Info button and clicked; the printed line must begin with
        // that type's clip name followed by " (".
        foreach (var (tipo, clip) in attesi)
        {
            suono.soundToPlay = tipo;
            Assert.Contains($"♪ {clip} (", Esegui("click Info"));
        }
        suono.soundToPlay = SoundType.Custom;
        suono.customClip = Risorse.Suono("inizia");
        Assert.Contains("♪ inizia (", Esegui("click Info"));

        Componente<Button>("Info").interactable = false;
        // Once interactable is false, a click prints no sound line at all.
        Assert.DoesNotContain("♪", Esegui("click Info"));
    }
}
