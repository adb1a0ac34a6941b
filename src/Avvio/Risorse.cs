using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Gli asset del gioco: gli ingredienti letti dal file di dati e, al posto di immagini e suoni,
/// segnaposto vuoti che portano il nome di ciò che sostituiscono.
/// </summary>
public static class Risorse
{
    private static readonly Dictionary<string, Sprite> immagini = new Dictionary<string, Sprite>();
    private static readonly Dictionary<string, AudioClip> suoni = new Dictionary<string, AudioClip>();
    private static List<IngredienteData> ingredienti;
    private static JsonElement dati;

    public static Sprite Immagine(string nome, int larghezza = 100, int altezza = 100)
    {
        if (!immagini.TryGetValue(nome, out Sprite sprite))
        {
            sprite = Sprite.Create(new Texture2D(larghezza, altezza) { name = nome }, new Rect(0, 0, larghezza, altezza), new Vector2(0.5f, 0.5f));
            sprite.name = nome;
            immagini[nome] = sprite;
        }
        return sprite;
    }

    public static Texture2D Cursore(string nome)
    {
        return new Texture2D(32, 32) { name = nome };
    }

    // La musica deve durare oltre i suoi punti di ciclo
    public static AudioClip Suono(string nome, float secondi = 1f)
    {
        if (!suoni.TryGetValue(nome, out AudioClip clip))
        {
            clip = AudioClip.Create(nome, (int)(secondi * 44100), 1, 44100, false);
            suoni[nome] = clip;
        }
        return clip;
    }

    public static List<IngredienteData> Ingredienti
    {
        get { Carica(); return ingredienti; }
    }

    // Una delle liste di ingredienti del file di dati, come trascinate nell'Inspector
    public static List<IngredienteData> Lista(string nome)
    {
        Carica();
        return dati.GetProperty(nome).EnumerateArray().Select(voce => ingredienti.First(i => i.nomeIngrediente == voce.GetString())).ToList();
    }

    private static void Carica()
    {
        if (ingredienti != null) return;
        dati = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dati", "ingredienti.json"))).RootElement;
        JsonSerializerOptions opzioni = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        ingredienti = new List<IngredienteData>();
        foreach (JsonElement voce in dati.GetProperty("ingredienti").EnumerateArray())
        {
            IngredienteData ingrediente = voce.Deserialize<IngredienteData>(opzioni);
            ingrediente.name = ingrediente.nomeIngrediente;
            ingrediente.icona = Immagine(ingrediente.nomeIngrediente);
            ingrediente.iconaDispensa = Immagine(ingrediente.nomeIngrediente + "_confezione");
            ingrediente.stadiCrescita = new[] { Immagine(ingrediente.nomeIngrediente + "_germoglio"), Immagine(ingrediente.nomeIngrediente + "_maturo") };
            ingredienti.Add(ingrediente);
        }
    }
}
