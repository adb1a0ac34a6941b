/*
 * Loops the clip on its AudioSource between two timestamps. Playback starts at timeA; as time
 * nears timeC, a second AudioSource starts at timeB and the two are crossfaded, after which they
 * swap roles. TriggerOutro stops new crossfades, so the current source plays on past timeC.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SeamlessLoopManager : MonoBehaviour
{
    [Header("Timestamps (in secondi)")]
    public float timeA = 0f;
    public float timeB = 5f;  
    public float timeC = 15f; 

    [Header("Fade Settings")]
    public float crossfadeDuration = 0.1f; 
    public float masterVolume = 1f; 

    private AudioSource sourceA;
    private AudioSource sourceB;
    
    private AudioSource currentSource; 
    private AudioSource nextSource;    

    private bool isOutroTriggered = false;
    private bool isCrossfading = false;

    void Start()
    {
        sourceA = GetComponent<AudioSource>();
        
        sourceB = gameObject.AddComponent<AudioSource>();
        // The added source shares the clip, so both sources can play overlapping parts of it.
        sourceB.clip = sourceA.clip; 
        
        sourceA.loop = false;
        sourceB.loop = false;

        currentSource = sourceA;
        nextSource = sourceB;

        currentSource.time = timeA;
        currentSource.volume = masterVolume;
        currentSource.Play();
    }

    void Update()
    {
        if (!isOutroTriggered && !isCrossfading)
        {
            // E.g. with timeC 15 and a 0.1 s fade, the crossfade starts once playback reaches 14.9
            // s.
            if (currentSource.time >= (timeC - crossfadeDuration))
            {
                StartCoroutine(CrossfadeLoop());
            }
        }
    }

    IEnumerator CrossfadeLoop()
    {
        isCrossfading = true;

        nextSource.time = timeB;
        nextSource.volume = 0f;
        nextSource.Play();

        float timer = 0f;

        while (timer < crossfadeDuration)
        {
            timer += Time.deltaTime;
            float progress = timer / crossfadeDuration;

            currentSource.volume = Mathf.Lerp(masterVolume, 0f, progress);
            nextSource.volume = Mathf.Lerp(0f, masterVolume, progress);
            
            yield return null;
        }

        nextSource.volume = masterVolume;
        
        currentSource.Stop();
        
        // The stopped source gets full volume back before the swap makes it nextSource.
        currentSource.volume = masterVolume;

        AudioSource temp = currentSource;
        currentSource = nextSource;
        nextSource = temp;

        isCrossfading = false;
    }

    public void TriggerOutro()
    {
        isOutroTriggered = true;
    }
}
