/*
 * Tests the meal scene, where ingredients from ingredientiSceltiPerPasto are dragged into the meal
 * slots or back to the list. Portion controls are also covered, as is the scene launched on its
 * own with the "Pasto" argument. Posto and Elemento find an ingredient's draggable item under
 * Canvas and report its parent's name. That name tells which slot or list holds the ingredient.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Pasto: trascinare gli ingredienti nei pasti, le porzioni, la scena giocata da sola
public class PastoTest : Partita
{
    // Lo spazio o la lista dove sta l'elemento di un ingrediente
    private static string Posto(string ingrediente) => Elemento(Trova("Canvas").transform, ingrediente).transform.parent.gameObject.name;

    /// <summary>
    /// Depth-first search that checks the node itself before its children and returns the first
    /// DraggableItem whose ingredient name matches, or null if none does.
    /// </summary>
    private static DraggableItem Elemento(Transform t, string ingrediente)
    {
        DraggableItem elemento = t.GetComponent<DraggableItem>();
        if (elemento != null && elemento.GetIngrediente().nomeIngrediente == ingrediente) return elemento;
        foreach (Transform figlio in t)
        {
            elemento = Elemento(figlio, ingrediente);
            if (elemento != null) return elemento;
        }
        return null;
    }

    [Fact]
    public void GliIngredientiScendonoNeiPastiEIndietroTornaAllaSelezione()
    {
        Gioca("");
        GameManager.instance.ingredientiSceltiPerPasto.AddRange(Ingredienti("Mela", "Pane"));
        VaiA("Pasto");
        Assert.Equal(new[] { "Mela", "Pane" }, Testi("ListaIngredienti"));
        Assert.False(Abilitato("Valuta"));
        DraggableItem pane = Elemento(Trova("Canvas").transform, "Pane");
        // Calling the drag handlers directly with an empty PointerEventData shows AreaDrop on
        // begin and hides it on end.
        pane.OnBeginDrag(new PointerEventData());
        Assert.True(Attivo("AreaDrop"));
        pane.OnEndDrag(new PointerEventData());
        Assert.False(Attivo("AreaDrop"));

        string stampato = Esegui("drag Mela Colazione");
        Assert.Contains("cursor: cursore_busta", stampato);
        Assert.Equal("Colazione", Posto("Mela"));
        // A filled slot hides its own placeholder Image.
        Assert.False(Componente<Image>("Colazione").enabled);
        Assert.True(Abilitato("Valuta"));
        Esegui("click Indietro\nwait 1.2");
        Assert.Equal("Dispensa", Player.SceneName);
        Assert.False(Attivo("PannelloScelta"));
        // Going back lands in Dispensa outside the selection panel, with the two chosen items
        // counted.
        Assert.Equal("2 / 10", Testo("ContatoreMenu"));
    }

    [Fact]
    public void UnPastoOccupatoRifiutaEIlVuotoRiportaDaDoveSiVeniva()
    {
        Gioca("");
        GameManager.instance.ingredientiSceltiPerPasto.AddRange(Ingredienti("Mela", "Pane", "Uova"));
        VaiA("Pasto");
        Esegui("drag Mela Colazione\ndrag Pane Colazione");
        // An occupied slot refuses a second ingredient, which stays in the list.
        Assert.Equal("ListaIngredienti", Posto("Pane"));
        Esegui("drag Mela Pranzo");
        Assert.Equal("Pranzo", Posto("Mela"));
        // Moving Mela to Pranzo frees Colazione and shows its image again.
        Assert.True(Componente<Image>("Colazione").enabled);
        // A drag with no target leaves Mela in Pranzo and Pane in the list; Uova goes into Cena
        // and is then dragged back to the list.
        Esegui("drag Mela\ndrag Uova Cena\ndrag Uova ListaIngredienti\ndrag Pane");
        Assert.Equal("Pranzo", Posto("Mela"));
        Assert.Equal("ListaIngredienti", Posto("Uova"));
        Assert.Equal("ListaIngredienti", Posto("Pane"));

        Esegui("click Valuta\nwait 1.2");
        Assert.Equal("Valutazione", Player.SceneName);
        // Only ingredients placed in a slot form the final meal.
        Assert.Equal(new[] { "Mela" }, Nomi(GameManager.instance.pastoCompostoFinale));
    }

    [Fact]
    public void LePorzioniSiMuovonoColPassoVerdiNelGiustoERosseFuori()
    {
        // The extra argument starts the Pasto scene on its own.
        Gioca("click Latte\nclick Piu\nclick Piu\nclick Piu", "Pasto");
        Assert.Equal("LATTE", Testo("TitoloPorzione"));
        Assert.Equal(Ingrediente("Latte").descrizione, Testo("DescrizionePorzione"));
        TextMeshProUGUI latte = Trova("Piu").transform.parent.Find("Quantita").GetComponent<TextMeshProUGUI>();
        Assert.Equal("150 mL", latte.text);
        Assert.Equal(Color.green, latte.color);
        Esegui("click Piu\nclick Piu\nclick Piu");
        // Three clicks take Latte to 150 mL and three more to 300 mL, so each step is 50 mL; 150
        // shows green and 300 red.
        Assert.Equal("300 mL", latte.text);
        Assert.Equal(Color.red, latte.color);

        Esegui("click Pane\nclick Meno");
        // The portion panel now shows Pane, so its quantity text is looked up again.
        TextMeshProUGUI pane = Trova("Piu").transform.parent.Find("Quantita").GetComponent<TextMeshProUGUI>();
        Assert.Equal("0 fette", pane.text);
        Assert.Equal(Color.red, pane.color);
    }

    [Fact]
    public void IlPastoDaSoloGiocaConGliIngredientiDiProva()
    {
        string stampato = Gioca("drag Pomodoro Cena", "Pasto");
        Assert.Contains("DEBUG MODE ATTIVO", stampato);
        Assert.Equal(new[] { "Mela", "Pane", "Latte", "Uova", "Biscotti" }, Testi("ListaIngredienti"));
        // The standalone scene's test data also holds Pomodoro, which is no longer counted in the
        // list once it is in Cena.
        Assert.Equal("Cena", Posto("Pomodoro"));
        Assert.True(Abilitato("Valuta"));
    }
}
