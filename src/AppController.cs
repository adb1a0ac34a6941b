using UnityEngine;

public class AppController : MonoBehaviour
{
    // Questo metodo verrà chiamato dal pulsante per chiudere l'app
    public void ChiudiGioco()
    {
        Debug.Log("Chiusura dell'applicazione in corso...");
        // Application.Quit is ignored in the Editor, so the log is the only feedback there.
        Application.Quit();
    }
}
