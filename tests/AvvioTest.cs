/*
 * Tests play the intro scene through the Partita helpers. Gioca starts a game from typed commands,
 * optionally with command-line screen arguments, and returns what was printed, while Esegui keeps
 * the same game running.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// IntroScene: avvio, impostazioni, uscita, aiuti dello schermo
public class AvvioTest : Partita
{
    [Fact]
    public void IniziaApreIlCaroselloEGiocaCaricaLOrto()
    {
        Gioca("click inizia");
        Assert.False(Attivo("Logo"));
        Assert.Equal("istruzioni_1", Sprite("Istruzione"));
        Assert.False(Attivo("Indietro"));
        Assert.False(Attivo("Gioca"));
        // Two Avanti clicks reach the third and last page, where Avanti hides; Gioca shows only on
        // that page.
        Esegui("click Avanti\nclick Avanti");
        Assert.Equal("istruzioni_3", Sprite("Istruzione"));
        Assert.False(Attivo("Avanti"));
        Esegui("click Indietro");
        Assert.False(Attivo("Gioca"));
        // The scene switch lands between 0.9 and 1.1 seconds after Gioca is clicked.
        Esegui("click Avanti\nclick Gioca\nwait 0.9");
        Assert.Equal("IntroScene", Player.SceneName);
        Esegui("wait 0.2");
        Assert.Equal("Orto", Player.SceneName);
        Assert.True(GameManager.instance.vistoTutorialIniziale);
    }

    [Fact]
    public void ConITutorialSaltatiIniziaVaDrittoAllOrto()
    {
        Gioca("click Impostazioni\nset SaltaTutorial true\nclick ChiudiImpostazioni\nclick inizia");
        Assert.False(Attivo("PannelloIstruzioni"));
        Esegui("wait 1.2");
        Assert.Equal("Orto", Player.SceneName);
    }

    [Fact]
    public void LeImpostazioniSiSalvanoESiRileggonoAllaPartitaDopo()
    {
        // The click sound prints the effects volume, so 0.25 shows that the new value takes effect
        // at once.
        string stampato = Gioca("click Impostazioni\nset VolumeMusica 0.4\nset VolumeEffetti 0.25\nset SaltaTutorial true");
        Assert.Contains("♪ click (volume 0.25)", stampato);

        // A second Gioca starts a new game, which must read back what the first one saved.
        Gioca("click Impostazioni");
        Assert.Equal(0.4f, Componente<Slider>("VolumeMusica").value, 3);
        Assert.Equal(0.25f, AudioManager.instance.volumeSFX, 3);
        Assert.True(Componente<Toggle>("SaltaTutorial").isOn);
        Assert.True(GameManager.instance.saltaTutorial);
    }

    [Fact]
    public void IVolumiRestanoTraZeroEUnoAncheNelFileSalvato()
    {
        Gioca("");
        // Out-of-range volumes are clamped to 0..1, so 1.7 becomes 1 and -0.5 becomes 0, and the
        // file stores the clamped values.
        AudioManager.instance.ImpostaVolumeMusica(1.7f);
        AudioManager.instance.ImpostaVolumeSFX(-0.5f);
        Assert.Equal(1f, AudioManager.instance.volumeBGM);
        Assert.Equal(0f, AudioManager.instance.volumeSFX);
        Assert.Contains("VolumeMusica=1", File.ReadAllLines(Player.PrefsFile));
        Assert.Contains("VolumeSFX=0", File.ReadAllLines(Player.PrefsFile));
    }

    [Fact]
    public void EsciChiudeIlGioco()
    {
        string stampato = Gioca("click Esci\nshow");
        Assert.Contains("Chiusura dell'applicazione in corso...", stampato);
        Assert.DoesNotContain("== IntroScene", stampato);
    }

    [Fact]
    public void LaCameraTieneISediciNoniELoggettoLaSuaFrazioneDiVista()
    {
        // A 16:9 view at width 1920 needs height 1080, and 1080/1200 gives height 0.9 with 0.05
        // bars above and below.
        Gioca("wait 0.4", "-screen-width", "1920", "-screen-height", "1200");
        Assert.Equal(0.9f, Camera.main.rect.height, 3);
        Assert.Equal(0.05f, Camera.main.rect.y, 3);
        Assert.Equal(2.5f, Trova("Logo").transform.position.y, 3);
        Assert.True(Trova("Inizia").transform.localScale.x > 1.02f);

        // At height 1080 the view is 1920 wide, so the width is 1920/2560 = 0.75 and each side bar
        // is 0.125.
        Gioca("", "-screen-width", "2560", "-screen-height", "1080");
        Assert.Equal(0.75f, Camera.main.rect.width, 3);
        Assert.Equal(0.125f, Camera.main.rect.x, 3);
    }
}
