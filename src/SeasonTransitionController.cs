/*
 * Plays the season transition on the Animator and calls back once the screen is covered:
 * PlayTransition stores a callback and sets the animator parameters, then animation events call
 * EseguiCambioScena, which runs the callback once. PlayTransitionSound picks a clip by the same 1
 * to 4 index.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Animator))]
public class SeasonTransitionController : MonoBehaviour
{
    private Animator animator;
    private Action onScreenCoveredCallback;

    [Header("Suoni Transizione (SFX)")]
    [SerializeField] private AudioClip soundPrimavera;
    [SerializeField] private AudioClip soundEstate;
    [SerializeField] private AudioClip soundAutunno;
    [SerializeField] private AudioClip soundInverno;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Metodo pubblico chiamato dal Selector (Primavera, Estate, ecc.)
    public void PlayTransition(int stagioneIndex, Action onScreenCovered)
    {
        this.onScreenCoveredCallback = onScreenCovered;
        // The names "Stagione" and "Start" must match the Animator controller's parameters; the
        // index selects the season's animation.
        animator.SetInteger("Stagione", stagioneIndex);
        animator.SetTrigger("Start");
    }

    // Metodo chiamato dall'Animation Event quando le foglie coprono tutto lo schermo
    public void EseguiCambioScena()
    {
        if (onScreenCoveredCallback != null)
        {
            onScreenCoveredCallback();
            // Cleared after use so a repeated event does nothing; a new PlayTransition overwrites
            // any callback still pending.
            onScreenCoveredCallback = null; // Evita chiamate doppie
        }
    }
    public void PlayTransitionSound(int stagioneIndex)
    {
        if (AudioManager.instance == null) return;

        AudioClip clipDaEsecuire = null;

        // An index outside 1 to 4 leaves the clip null, so no sound is played.
        switch (stagioneIndex)
        {
            case 1: clipDaEsecuire = soundPrimavera; break;
            case 2: clipDaEsecuire = soundEstate; break;
            case 3: clipDaEsecuire = soundAutunno; break;
            case 4: clipDaEsecuire = soundInverno; break;
        }

        if (clipDaEsecuire != null)
        {
            AudioManager.instance.PlaySFX(clipDaEsecuire);
        }
    }
}
