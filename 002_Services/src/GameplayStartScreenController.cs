/*
 * Plays the "Hide" animation, then deactivates the screen after 0.5 seconds of unscaled time, so
 * time scale cannot delay it.
 */
using System.Collections;
using UnityEngine;

public class GameplayStartScreenController : MonoBehaviour
{
    public Animator animator;

    public void HideScreen()
    {
        animator.Play("Hide");
        StartCoroutine(HideDelayed());
    }

    public IEnumerator HideDelayed()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        gameObject.SetActive(false);
    }
}
