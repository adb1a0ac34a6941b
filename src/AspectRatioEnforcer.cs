using UnityEngine;

/// <summary>
/// Letterboxes or pillarboxes the main camera's viewport so the drawn area keeps
/// targetAspectRatioX:targetAspectRatioY.
/// </summary>
public class AspectRatioEnforcer : MonoBehaviour
{
    [Tooltip("La larghezza della proporzione desiderata (es. 16 per 16:9)")]
    public float targetAspectRatioX = 16f;
    
    [Tooltip("L'altezza della proporzione desiderata (es. 9 per 16:9)")]
    public float targetAspectRatioY = 9f;

    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
        
        if (mainCamera == null)
        {
            Debug.LogError("AspectRatioEnforcer: Nessuna Main Camera trovata nella scena!");
            return;
        }

        // Runs only once; after a resize the old rect stays until AggiornaAspectRatio is called
        // again.
        AggiornaAspectRatio();
    }

    void Update()
    {
    }

    public void AggiornaAspectRatio()
    {
        // Calcolo del rapporto target
        float targetRatio = targetAspectRatioX / targetAspectRatioY;
        
        // Calcolo del rapporto dello schermo attuale
        float currentRatio = (float)Screen.width / Screen.height;
        
        // Calcolo della scala da applicare al rettangolo della camera
        float scale = currentRatio / targetRatio;

        // Rect normalizzato dalla camera
        Rect rect = mainCamera.rect;

        // A 1920x1200 screen (1.6) against 16:9 (1.778) gives scale 0.9. The camera then takes 90%
        // of the height, with 0.05 bars above and below.
        if (scale < 1f)
        {
            // Schermo troppo alto (es. finestra stretta o monitor molto verticale): applica barre orizzontali sopra e sotto
            rect.width = 1f;
            rect.height = scale;
            rect.x = 0f;
            rect.y = (1f - scale) / 2f;
        }
        else
        {
            // Schermo troppo largo (es. monitor 21:9 o finestra larga): applica barre verticali laterali
            float width = 1f / scale;
            rect.width = width;
            rect.height = 1f;
            // At 2560x1080, scale is about 1.333, so the width is 0.75 and x is 0.125.
            rect.x = (1f - width) / 2f;
            rect.y = 0f;
        }

        // Applica il nuovo rettangolo
        mainCamera.rect = rect;
        
        Debug.Log($"Aspect Ratio Enforcement: Schermo {Screen.width}x{Screen.height}, Rettangolo Camera impostato per mantenere {targetAspectRatioX}:{targetAspectRatioY}");
    }
}
