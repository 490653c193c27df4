using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The overlay that covers the screen between scenes; needs an Animator with a "Hide" state.
/// </summary>
[RequireComponent(typeof(Animator))]
public class TransitionEffect : MonoBehaviour
{
    private const float HIDE_SECONDS = 0.5f;

    public static TransitionEffect instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Covers the screen, then calls back (if given) once the overlay is in place.
    /// </summary>
    public void HideScreen(Action onHidden)
    {
        StartCoroutine(HideScreenAnimation(onHidden));
    }

    private IEnumerator HideScreenAnimation(Action onHidden)
    {
        GetComponent<Animator>().Play("Hide");
        // Realtime, so the overlay finishes while gameplay time is slowed.
        yield return new WaitForSecondsRealtime(HIDE_SECONDS);
        onHidden?.Invoke();
    }
}
