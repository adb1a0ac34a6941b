/*
 * Plays a scene transition animation and runs a callback once transitionTime has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Transition_Manager : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives scene loads: only the first scene loaded hides the transition object
    /// on Start, and later scenes keep it active.
    /// </summary>
    private static bool firstSceneLoad = true;
    public Animator transition;
    public float transitionTime = 1f;

    void Start() {
        if (firstSceneLoad) {
            transition.gameObject.SetActive(false);
            firstSceneLoad = false;
        }
        else {
            transition.gameObject.SetActive(true);
        }
    }

    public void PlayTransition(System.Action onComplete)
    {
        transition.gameObject.SetActive(true);
        StartCoroutine(StartAnimation(onComplete));
    }

    IEnumerator StartAnimation(System.Action onComplete)
    {
        transition.SetTrigger("Start");

        yield return new WaitForSeconds(transitionTime);

        // The callback runs when the wait ends, not when the animation itself finishes.
        onComplete?.Invoke();
    }
}
