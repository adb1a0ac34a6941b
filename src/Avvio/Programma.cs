using UnityEngine;

/// <summary>
/// Avvio del gioco: registra le cinque scene che il codice carica e passa il controllo al player del
/// motore, che carica IntroScene (o la scena indicata) e legge i comandi del giocatore.
/// </summary>
public static class Programma
{
    public static void Main(string[] args)
    {
        Player.AddScene("IntroScene", ScenaIntro.Costruisci);
        Player.AddScene("Orto", ScenaOrto.Costruisci);
        Player.AddScene("Dispensa", ScenaDispensa.Costruisci);
        Player.AddScene("Pasto", ScenaPasto.Costruisci);
        Player.AddScene("Valutazione", ScenaValutazione.Costruisci);
        Player.Run(args, "IntroScene");
    }
}
