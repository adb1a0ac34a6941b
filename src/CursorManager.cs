using UnityEngine;

/// <summary>
/// Persistent singleton that switches the hardware cursor between the default, drag and drop
/// textures.
/// </summary>
public class CursorManager : MonoBehaviour
{
    // Creiamo un Singleton così qualsiasi script può chiamarlo facilmente
    public static CursorManager instance;

    [Header("Cursor Textures")]
    [SerializeField] private Texture2D cursorDefault;
    [SerializeField] private Texture2D cursorDrag; // La busta con la mano
    [SerializeField] private Texture2D cursorDrop; // La mano pulita

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject); // Il cursore sopravvive ai cambi scena
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        SetDefaultCursor();
    }

    public void SetDefaultCursor()
    {
        // La punta del cursore standard è sempre in alto a sinistra
        Vector2 hotspot = Vector2.zero;
        Cursor.SetCursor(cursorDefault, hotspot, CursorMode.Auto);
    }

    public void SetDragCursor()
    {
        // Imposta il punto caldo esattamente al CENTRO IMMAGINE della busta
        Vector2 hotspot = new Vector2(cursorDrag.width / 2f, cursorDrag.height / 2f);
        Cursor.SetCursor(cursorDrag, hotspot, CursorMode.Auto);
    }

    public void SetDropCursor()
    {
        // Imposta il punto caldo esattamente al CENTRO IMMAGINE della mano pulita
        Vector2 hotspot = new Vector2(cursorDrop.width / 2f, cursorDrop.height / 2f);
        Cursor.SetCursor(cursorDrop, hotspot, CursorMode.Auto);
    }
}
