using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gioca come il programma: i comandi del giocatore entrano dall'avvio del gioco e ne esce ciò che
/// stampa. Le impostazioni salvate stanno in un file dei test, vuoto all'inizio di ogni test.
/// </summary>
public abstract class Partita
{
    // Dall'intro all'orto passando per il carosello, poi la primavera con i suoi due tutorial chiusi
    protected const string AllOrto = "click inizia\nclick Avanti\nclick Avanti\nclick Gioca\nwait 1.2\n";
    protected const string InPrimavera = AllOrto + "click Primavera\nwait 2.5\nclick SfondoPopup\nwait 0.8\nclick SfondoPopup\nwait 0.5\n";

    protected Partita()
    {
        Player.PrefsFile = Path.Combine(Path.GetTempPath(), $"orto-test-{Environment.ProcessId}.prefs");
        File.Delete(Player.PrefsFile);
    }

    // Un'esecuzione del programma con questi comandi, come da riga di comando
    protected static string Gioca(string comandi, params string[] argomenti)
    {
        StringWriter uscita = new StringWriter();
        Console.SetOut(uscita);
        Console.SetIn(new StringReader(comandi));
        Programma.Main(argomenti);
        return uscita.ToString();
    }

    // Altri comandi nella stessa esecuzione
    protected static string Esegui(string comandi)
    {
        StringWriter uscita = new StringWriter();
        Console.SetOut(uscita);
        foreach (string riga in comandi.Split('\n')) Player.Execute(riga);
        return uscita.ToString();
    }

    // Un cambio di scena del gioco, con i dati già preparati nel GameManager; dà ciò che stampa
    protected static string VaiA(string scena)
    {
        StringWriter uscita = new StringWriter();
        Console.SetOut(uscita);
        GameManager.instance.VaiAllaScena(scena);
        Player.Frame();
        return uscita.ToString();
    }

    protected static GameObject Trova(string nome) => Player.Find(nome);
    protected static T Componente<T>(string nome) => Trova(nome).GetComponent<T>();
    protected static string Testo(string nome) => Componente<TextMeshProUGUI>(nome).text;
    protected static bool Attivo(string nome) => Player.Find(nome) != null;
    protected static bool Abilitato(string nome) => Componente<Button>(nome).interactable;
    protected static IngredienteData Ingrediente(string nome) => Risorse.Ingredienti.First(i => i.nomeIngrediente == nome);
    protected static List<IngredienteData> Ingredienti(params string[] nomi) => nomi.Select(Ingrediente).ToList();
    protected static List<string> Nomi(IEnumerable<IngredienteData> lista) => lista.Select(i => i.nomeIngrediente).ToList();

    protected static string Sprite(string nome)
    {
        GameObject oggetto = Trova(nome);
        return (oggetto.GetComponent<Image>()?.sprite ?? oggetto.GetComponent<SpriteRenderer>()?.sprite)?.name;
    }

    // I testi mostrati sotto un oggetto, in ordine
    protected static List<string> Testi(string nome)
    {
        List<string> testi = new List<string>();
        Raccogli(Trova(nome).transform, testi);
        return testi;
    }

    private static void Raccogli(Transform t, List<string> testi)
    {
        if (!t.gameObject.activeSelf) return;
        TextMeshProUGUI testo = t.GetComponent<TextMeshProUGUI>();
        if (testo != null) testi.Add(testo.text);
        foreach (Transform figlio in t) Raccogli(figlio, testi);
    }
}
