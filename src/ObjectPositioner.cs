/*
 * Places its object at fixed fractions of the main camera's view. It turns the two 0–1 viewport
 * values into a world point, keeps the object's own z, and repeats this whenever the transform
 * changes.
 */
using UnityEngine;

public class ObjectPositioner : MonoBehaviour
{
    [Header("Posizione in Percentuale dello Schermo")]
    [Tooltip("0 = Sinistra, 0.5 = Centro, 1 = Destra")]
    [Range(0f, 1f)]
    public float posizioneOrizzontalePercentuale = 0.5f;

    [Tooltip("0 = Fondo, 0.5 = Centro, 1 = Cima")]
    [Range(0f, 1f)]
    public float posizioneVerticalePercentuale = 0.5f;
    
    private Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
        PosizionaOggetto();
    }

    void Update()
    {
        if (transform.hasChanged)
        {
            PosizionaOggetto();
            // Repositioning itself sets hasChanged, so it is cleared here; left set, the object
            // would be repositioned every frame.
            transform.hasChanged = false;
        }
    }

    private void PosizionaOggetto()
    {
        if (mainCamera == null)
        {
            Debug.LogError("Nessuna Main Camera trovata nella scena!");
            return;
        }

        Vector3 posizioneCalcolata = mainCamera.ViewportToWorldPoint(new Vector3(
            posizioneOrizzontalePercentuale,
            posizioneVerticalePercentuale,
            0
        ));

        // The viewport z of 0 is a distance from the camera, so the object's own depth replaces
        // it.
        posizioneCalcolata.z = transform.position.z;
        
        transform.position = posizioneCalcolata;
    }
}
