using UnityEngine;
using UnityEngine.UI;
using static Costruzione;
using static Risorse;

/// <summary>
/// Pasto: gli ingredienti scelti da trascinare nei cinque pasti della giornata, l'area di rilascio,
/// le porzioni degli ingredienti base e il caricatore di prova per giocare la scena da sola.
/// </summary>
public static class ScenaPasto
{
    public static void Costruisci()
    {
        Aggiungi<DebugPastoLoader>(Crea("DebugPastoLoader"), ("ingredientiDiProva", Lista("provaPasto")));
        Aggiungi<CursorManager>(Crea("CursorManager"), ("cursorDefault", Cursore("cursore")), ("cursorDrag", Cursore("cursore_busta")), ("cursorDrop", Cursore("cursore_mano")));
        GameObject canvas = Base(out Transition_Manager transizione);
        Comuni(canvas, transizione, "musica_pasto");

        Image lista = Figura("ListaIngredienti", canvas, "tovaglia");
        lista.gameObject.tag = "IngredientListArea";
        GameObject ingrediente = Player.MakePrefab(Crea("Ingrediente"));
        ingrediente.AddComponent<Image>();
        ingrediente.AddComponent<DraggableItem>();
        Figura("Icona", ingrediente);
        Testo("Nome", ingrediente, "");

        GameObject pasti = Crea("Pasti", canvas);
        foreach (TipoPasto tipo in new[] { TipoPasto.Colazione, TipoPasto.Spuntino, TipoPasto.Pranzo, TipoPasto.Merenda, TipoPasto.Cena })
        {
            Figura(tipo.ToString(), pasti, "piatto").gameObject.AddComponent<MealSlot>().tipoPasto = tipo;
        }
        GameObject areaDrop = Figura("AreaDrop", canvas, "area_rilascio").gameObject;
        Testo("TestoAreaDrop", areaDrop, "Trascina qui gli ingredienti nei pasti");

        PastoManager pasto = Aggiungi<PastoManager>(Crea("PastoManager"));
        Pulsante("Indietro", canvas, "Indietro", pasto.TornaAllaDispensa);
        Campi(pasto, ("transitionManager", transizione), ("contenitoreListaIngredienti", lista.gameObject), ("draggableItemPrefab", ingrediente),
            ("mainCanvas", canvas.GetComponent<Canvas>()), ("pulsanteValuta", Pulsante("Valuta", canvas, "Valuta", null, SoundType.Successo)),
            ("immagineTutorialPasto", new[] { Immagine("tutorial_pasto", 1600, 900) }), ("oggettoDaAttivareDuranteDrag", areaDrop));

        // Porzioni: un elemento per ingrediente base, con il pulsante invisibile che lo seleziona
        GameObject porzioni = Crea("Porzioni", canvas);
        GameObject porzione = Player.MakePrefab(Crea("Porzione"));
        porzione.AddComponent<Image>();
        Button seleziona = porzione.AddComponent<Button>();
        BaseItemUI elemento = Aggiungi<BaseItemUI>(porzione, ("iconaImage", Figura("Icona", porzione)), ("testoQuantita", Testo("Quantita", porzione, "")),
            ("btnPiu", Pulsante("Piu", porzione, "+")), ("btnMeno", Pulsante("Meno", porzione, "-")));
        seleziona.onClick.AddPersistentListener(elemento.OnClickItem);
        Aggiungi<BaseIngredientsUI>(porzioni, ("listaIngredientiBase", Lista("porzioniBase")), ("titoloText", Testo("TitoloPorzione", porzioni, "Porzioni")),
            ("descrizioneText", Testo("DescrizionePorzione", porzioni, "Tocca un ingrediente base per sceglierne la quantità.")),
            ("contentGriglia", Crea("GrigliaPorzioni", porzioni)), ("baseItemPrefab", porzione));
    }
}
