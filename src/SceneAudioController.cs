/*
 * On Start, hands this scene's music and optional ambience to AudioManager, passing the A/B/C
 * timestamps, the inner loop fade, the scene-change crossfade and the level volume in the order
 * PlaySceneMusic takes them.
 */
using UnityEngine;

public class SceneAudioController : MonoBehaviour
{
    [Header("Configurazione Musica (A-B-C)")]
    [SerializeField] private AudioClip musicClip;
    [SerializeField] private float timeA_InizioAssoluto; 
    [SerializeField] private float timeB_InizioLoop; 
    [SerializeField] private float timeC_FineLoop = 60f;
    
    [Header("Impostazioni Fade")]
    [Tooltip("Quanto dura la sfumatura tra la musica della scena precedente e questa")]
    [SerializeField] private float crossfadeCambioScena = 2f;
    [Tooltip("Quanto dura la sfumatura interna al loop (C -> B)")]
    [SerializeField] private float fadeLoopInterno = 0.2f; 

    [Header("Audio Ambiente")]
    [SerializeField] private AudioClip ambientClip;

    [Header("Volume Specifico Livello")]
    [Range(0f, 1f)]
    [SerializeField] private float volumeBGM = 0.8f;

    private void Start()
    {
        // Without an AudioManager nothing is played or logged.
        if (AudioManager.instance == null) return;

        AudioManager.instance.PlaySceneMusic(
            musicClip, 
            timeA_InizioAssoluto, 
            timeB_InizioLoop, 
            timeC_FineLoop, 
            fadeLoopInterno, 
            crossfadeCambioScena,
            volumeBGM
        );

        // Ambience is requested only when a clip is assigned.
        if (ambientClip != null)
        {
            AudioManager.instance.PlayAmbience(ambientClip);
        }
    }
}
