/*
 * Holds game-wide state that survives scene loads: the pantry inventory, the ingredients picked
 * for a meal, the final composed meal, the ids of tutorials seen, and navigation flags that scene
 * scripts read. Awake keeps the first instance as the shared static and destroys later copies, so
 * a scene that contains its own copy does not replace the data. Only the skip-tutorial choice is
 * stored in PlayerPrefs. ResettaDati empties the three ingredient lists and the extra counter but
 * leaves the tutorial and navigation flags as they are.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [Header("Dati di Gioco")]
    public List<IngredienteData> inventarioDispensa = new List<IngredienteData>();
    public List<IngredienteData> ingredientiSceltiPerPasto = new List<IngredienteData>();
    public List<IngredienteData> pastoCompostoFinale = new List<IngredienteData>();
    
    [Header("Tracciamento Tutorial")]
    public List<string> tutorialVisti = new List<string>();

    [Header("Fase Attuale")]
    public Stagione stagioneCorrente;
    public int ingredientiExtraInseriti = 0;
    public bool isGameActive = false;

    [Header("Controlli Navigazione")]
    public bool ritornoDaPasto = false;
    public bool ritornoDaDispensa = false;
    public bool saltaTutorial = false;
    public bool vistoTutorialIniziale = false;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            // Restores the choice saved by ImpostaSaltoTutorial; with no saved key the default 0
            // leaves skipping off.
            saltaTutorial = PlayerPrefs.GetInt("SaltaTutorial", 0) == 1;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public bool HaGiaVistoTutorial(string idTutorial)
    {
        // With skipping on, every id counts as seen even though tutorialVisti is not changed.
        if (saltaTutorial) return true;
        return tutorialVisti.Contains(idTutorial);
    }

    public void SegnaTutorialComeVisto(string idTutorial)
    {
        // Keeps each id in the list only once.
        if (!tutorialVisti.Contains(idTutorial))
        {
            tutorialVisti.Add(idTutorial);
        }
    }

    public void ImpostaSaltoTutorial(bool salta)
    {
        saltaTutorial = salta;
        PlayerPrefs.SetInt("SaltaTutorial", salta ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void VaiAllaScena(string nomeScena)
    {
        SceneManager.LoadScene(nomeScena);
    }

    public void ResettaDati()
    {
        if (inventarioDispensa != null) inventarioDispensa.Clear();
        if (ingredientiSceltiPerPasto != null) ingredientiSceltiPerPasto.Clear();
        if (pastoCompostoFinale != null) pastoCompostoFinale.Clear();

        ingredientiExtraInseriti = 0;
        Debug.Log("Dati di gioco resettati!");
    }
}
