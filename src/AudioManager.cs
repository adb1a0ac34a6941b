/*
 * Plays background music, one-shot effects and a looping ambience track from a singleton that
 * persists across scenes. Music uses two twin AudioSources: a track starts at A and plays until
 * near C, then the idle source starts at B and the two crossfade, so the B–C section repeats
 * without a hard cut. A scene change instead crossfades to the other source carrying the new clip.
 * Update drives the loop check, and isTransitioning stops it from starting a second crossfade
 * while one is running. Music and effect volumes are read from PlayerPrefs on the first wake and
 * saved whenever they change.
 */
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance survives scene loads; later copies destroy themselves in Awake.
    /// </summary>
    public static AudioManager instance;

    [Header("Volumi Master")]
    [Range(0f, 1f)] public float volumeBGM = 1f;
    [Range(0f, 1f)] public float volumeSFX = 1f;
    /// <summary>
    /// Unlike the other two volumes, this one is not saved to PlayerPrefs; Update applies it to the
    /// ambience source every frame.
    /// </summary>
    [Range(0f, 1f)] public float volumeAmbiente = 1f;

    [Header("Libreria Suoni UI (SFX)")]
    public AudioClip clickSuono;
    public AudioClip erroreSuono;
    public AudioClip successoSuono;
    public AudioClip popUpSuono;

    [Header("Libreria Suoni Orto (SFX)")]
    public AudioClip seminaSuono;
    public AudioClip maturazioneSuono;
    public AudioClip raccoltaSuono;

    [Header("Libreria Suoni Dispensa (SFX)")]
    public AudioClip aggiungiListaSuono;

    [Header("Libreria Suoni Pasto (SFX)")]
    public AudioClip dragStartSuono;
    public AudioClip dropSuono;
    public AudioClip removeSuono;

    /// <summary>
    /// Outside a crossfade only one of the two is audible, and activeSourceIndex says which.
    /// </summary>
    private AudioSource[] musicSources = new AudioSource[2]; // Le nostre 2 sorgenti gemelle
    private AudioSource sfxSource;
    private AudioSource ambienceSource;

    // Indici e stato attivo
    private int activeSourceIndex = 0;
    
    // Variabili per il ciclo A-B-C e crossfade interno
    private float timeB, timeC, loopFadeDur, sceneMasterVol;
    /// <summary>
    /// Set only by SetupMusicVariables, and it must be true for Update to watch for the loop point.
    /// </summary>
    private bool isSeamlessActive = false;
    /// <summary>
    /// True while either crossfade coroutine runs; meanwhile Update skips both its loop check and
    /// its music volume refresh.
    /// </summary>
    private bool isTransitioning = false;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            // Runs only for the surviving instance and before the PlayerPrefs reads, so duplicates
            // never add extra sources.
            SetupAudioSources();

            // The defaults of 1 apply on first launch, before any value has been saved.
            volumeBGM = PlayerPrefs.GetFloat("VolumeMusica", 1f);
            volumeSFX = PlayerPrefs.GetFloat("VolumeSFX", 1f);
        }
        else Destroy(gameObject);
    }

    private void SetupAudioSources()
    {
        // Setup delle sorgenti musicali (Aggiungiamo 2 AudioSource all'oggetto AudioManager)
        for (int i = 0; i < 2; i++)
        {
            musicSources[i] = gameObject.AddComponent<AudioSource>();
            musicSources[i].playOnAwake = false;
        }

        sfxSource = gameObject.AddComponent<AudioSource>();
        ambienceSource = gameObject.AddComponent<AudioSource>();
        // The music sources are not set to loop; the A-B-C cycle comes from Update and the
        // crossfade coroutines instead.
        ambienceSource.loop = true;
    }

    void Update()
    {
        // Monitoraggio costante della riproduzione per gestire il crossfade A -> B
        if (isSeamlessActive && !isTransitioning)
        {
            AudioSource current = musicSources[activeSourceIndex];
            if (current.isPlaying)
            {
                // Aggiorna il volume master se cambia durante la scena
                current.volume = sceneMasterVol * volumeBGM;

                // Se siamo alla fine della traccia (C), avviamo il crossfade verso B
                if (current.time >= timeC - loopFadeDur)
                {
                    // StartCoroutine runs the coroutine up to its first yield at once, so
                    // isTransitioning is already true before the next Update. For example, with
                    // timeC = 60 and loopFadeDur = 2, the crossfade begins once the track passes
                    // 58 seconds.
                    StartCoroutine(CrossfadeLoopInterno());
                }
            }
        }
        // Aggiorna volume ambiente
        ambienceSource.volume = volumeAmbiente;
    }

    // --- FUNZIONE PRINCIPALE PER LA SCENA ---
    public void PlaySceneMusic(AudioClip clip, float A, float B, float C, float loopFade, float sceneFade, float sceneVol)
    {
        if (clip == null) return;

        // Se la musica è già quella giusta, non fare nulla
        if (musicSources[activeSourceIndex].clip == clip && isSeamlessActive)
        {
            // If the same clip is already looping, only the scene volume changes (Update applies
            // it on its next frame), and playback resumes if it had stopped.
            sceneMasterVol = sceneVol;
            if (!musicSources[activeSourceIndex].isPlaying) musicSources[activeSourceIndex].Play();
            return;
        }

        // Fermiamo tutto prima di cambiare scena
        StopAllCoroutines();
        // Stopping coroutines can cut a crossfade off midway, so the flag is reset by hand here.
        isTransitioning = false;

        // CASO 1: Primo avvio del gioco (musica spenta)
        if (musicSources[activeSourceIndex].clip == null)
        {
            // An empty clip on the active source means nothing has played yet, so this path uses a
            // plain fade-in from A.
            activeSourceIndex = 0; // Usiamo la prima sorgente
            SetupMusicVariables(clip, B, C, loopFade, sceneVol);
            
            musicSources[activeSourceIndex].time = A;
            StartCoroutine(FadeIn(musicSources[activeSourceIndex], sceneVol * volumeBGM, sceneFade));
        }
        // CASO 2: Cambio scena (dissolvenza tra due clip diverse)
        else
        {
            // The new clip is written onto both sources by SetupMusicVariables only after this
            // crossfade ends, and isTransitioning holds off Update's loop check until then.
            StartCoroutine(CrossfadeTraScene(clip, A, B, C, loopFade, sceneFade, sceneVol));
        }
    }

    private void SetupMusicVariables(AudioClip clip, float B, float C, float lFade, float sVol)
    {
        // Both sources get the same clip so the internal crossfade can restart the same track on
        // the idle one.
        musicSources[0].clip = clip;
        musicSources[1].clip = clip;
        timeB = B;
        timeC = C;
        loopFadeDur = lFade;
        sceneMasterVol = sVol;
        isSeamlessActive = true;
    }

    // Dissolvenza "In" (Iniziale)
    private System.Collections.IEnumerator FadeIn(AudioSource s, float targetV, float dur)
    {
        s.volume = 0;
        s.Play();
        float t = 0;
        while (t < dur)
        {
            t += Time.deltaTime;
            s.volume = Mathf.Lerp(0, targetV, t / dur);
            yield return null;
        }
        // Set exactly at the end in case the last step fell short; with dur 0 the loop is skipped
        // and the volume jumps straight to targetV.
        s.volume = targetV;
    }

    // Dissolvenza tra Scene Diverse (A1 -> B2)
    private System.Collections.IEnumerator CrossfadeTraScene(AudioClip nuovaClip, float A, float B, float C, float lFade, float sFade, float targetVol)
    {
        isTransitioning = true;
        // Toggles between 0 and 1, picking the source that is currently idle.
        int nextIndex = (activeSourceIndex == 0) ? 1 : 0;

        musicSources[nextIndex].clip = nuovaClip;
        musicSources[nextIndex].time = A;
        musicSources[nextIndex].volume = 0;
        musicSources[nextIndex].Play();

        float t = 0;
        // Starts from the outgoing source's current volume, so a fade that begins partway through
        // an earlier one does not jump.
        float startVol = musicSources[activeSourceIndex].volume;

        while (t < sFade)
        {
            t += Time.deltaTime;
            float lerp = t / sFade;

            // At t = sFade/2 the old source is at half its start volume and the new one at half of
            // targetVol * volumeBGM.
            musicSources[activeSourceIndex].volume = Mathf.Lerp(startVol, 0, lerp);
            musicSources[nextIndex].volume = Mathf.Lerp(0, targetVol * volumeBGM, lerp);
            yield return null;
        }

        musicSources[activeSourceIndex].Stop();
        activeSourceIndex = nextIndex;
        // Also puts the new clip on the now idle source and sets this track's B and C loop points.
        SetupMusicVariables(nuovaClip, B, C, lFade, targetVol);
        isTransitioning = false;
    }

    // Dissolvenza interna C -> B (Seamless Loop)
    private System.Collections.IEnumerator CrossfadeLoopInterno()
    {
        isTransitioning = true;
        int nextIndex = (activeSourceIndex == 0) ? 1 : 0;

        // Facciamo partire l'altra sorgente da B
        musicSources[nextIndex].time = timeB;
        musicSources[nextIndex].volume = 0;
        musicSources[nextIndex].Play();

        float t = 0;
        while (t < loopFadeDur)
        {
            t += Time.deltaTime;
            // Abbassa quella attuale (silenziosamente) e alza l'altra con la stessa ritmica
            musicSources[activeSourceIndex].volume = Mathf.Lerp(sceneMasterVol * volumeBGM, 0, t / loopFadeDur);
            musicSources[nextIndex].volume = Mathf.Lerp(0, sceneMasterVol * volumeBGM, t / loopFadeDur);
            yield return null;
        }

        // Stopped only after its volume reaches 0; the roles then swap, so Update watches the
        // source that started from B.
        musicSources[activeSourceIndex].Stop();
        activeSourceIndex = nextIndex;
        isTransitioning = false;
    }

    // --- EFFETTI E ALTRE FUNZIONI ---
    public void PlaySFX(AudioClip clip)
    {
        if (clip != null)
        {
            // The pitch varies between 0.95 and 1.05 so repeated effects sound slightly different;
            // PlayOneShot lets clips overlap on the one source.
            sfxSource.pitch = Random.Range(0.95f, 1.05f);
            sfxSource.PlayOneShot(clip, volumeSFX);
        }
    }

    public void PlayClick() { PlaySFX(clickSuono); }
    public void PlayErrore() { PlaySFX(erroreSuono); }
    public void PlaySuccesso() { PlaySFX(successoSuono); }
    public void PlayPopUp() { PlaySFX(popUpSuono); }

    public void PlayAmbience(AudioClip clip)
    {
        // A null clip stops the ambience, and passing the clip that is already playing does not
        // restart it.
        if (clip == null) { ambienceSource.Stop(); return; }
        if (ambienceSource.clip != clip) { ambienceSource.clip = clip; ambienceSource.Play(); }
    }

    public void PlaySemina() { PlaySFX(seminaSuono); }
    public void PlayMaturazione() { PlaySFX(maturazioneSuono); }
    public void PlayRaccolta() { PlaySFX(raccoltaSuono); }
    public void PlayAggiungiLista() { PlaySFX(aggiungiListaSuono); }
    public void PlayDragStart() { PlaySFX(dragStartSuono); }
    public void PlayDrop() { PlaySFX(dropSuono); }
    public void PlayRemove() { PlaySFX(removeSuono); }

    public void ImpostaVolumeMusica(float nuovoVolume)
    {
        // Clamped to 0..1 and saved at once; the playing music takes it on at Update's next
        // refresh or at the next fade.
        volumeBGM = Mathf.Clamp01(nuovoVolume);
        PlayerPrefs.SetFloat("VolumeMusica", volumeBGM);
        PlayerPrefs.Save();
    }

    public void ImpostaVolumeSFX(float nuovoVolume)
    {
        // Applies from the next PlaySFX call onward.
        volumeSFX = Mathf.Clamp01(nuovoVolume);
        PlayerPrefs.SetFloat("VolumeSFX", volumeSFX);
        PlayerPrefs.Save();
    }
}
