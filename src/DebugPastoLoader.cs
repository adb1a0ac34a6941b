using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the meal scene run alone by building a GameManager with test ingredients when none exists.
/// </summary>
public class DebugPastoLoader : MonoBehaviour
{
    [Header("Ingredienti per il Test (Drag & Drop qui)")]
    [SerializeField] private List<IngredienteData> ingredientiDiProva;

    void Awake()
    {
        // Se non esiste il GameManager, significa che stiamo facendo il test diretto della scena
        if (GameManager.instance == null)
        {
            Debug.LogWarning("⚠️ DEBUG MODE ATTIVO: Sto creando un GameManager finto per testare la scena.");
            
            // Creiamo un oggetto volante e gli attacchiamo il GameManager temporaneo
            GameManager gmDebug = new GameObject("GameManager").AddComponent<GameManager>();
            if (gmDebug.ingredientiSceltiPerPasto == null)
            {
                gmDebug.ingredientiSceltiPerPasto = new List<IngredienteData>();
            }
            gmDebug.ingredientiSceltiPerPasto.AddRange(ingredientiDiProva);
        }
        else
        {
            Debug.Log("GameManager reale trovato. Distruggo il DebugLoader.");
            // Destroys the whole object this is on, not just the component.
            Destroy(this.gameObject);
        }
    }
}
