/*
 * Base class for UI dialogs that play a Show or Hide animator state and then call a hook in the
 * subclass. Show activates the object before starting its coroutine. Hide deactivates the object
 * only after the wait and then calls OnDialogueHidden. isAnimating is true during each 0.25-second
 * real-time wait, and isBlockingWay records whether the dialog was last shown or hidden.
 */
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public abstract class Dialogue : MonoBehaviour
{
    //Common referances
    protected Animator animator;
    public bool isAnimating;
    public bool isBlockingWay;
    


    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public virtual void Show()
    {
        isBlockingWay = true;


        gameObject.SetActive(true);
        StartCoroutine(ShowDialogueAnimation());
    }

    public virtual void Hide()
    {
        isBlockingWay = false;

        AudioController.instance.PlayDialogueClosed();
        StartCoroutine(HideDialogueAnimation());
    }

    IEnumerator ShowDialogueAnimation()
    {
        animator.Play("Show");
        isAnimating = true;
        yield return new WaitForFixedUpdate();
        // The wait uses real time, so the dialog still finishes while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.25f);
        isAnimating = false;
        OnDialogueShown();
    }

    IEnumerator HideDialogueAnimation()
    {
        animator.Play("Hide");
        isAnimating = true;
        yield return new WaitForFixedUpdate();
        yield return new WaitForSecondsRealtime(0.25f);
        isAnimating = false;
        gameObject.SetActive(false);

        OnDialogueHidden();
    }

    protected abstract void OnDialogueShown();
    protected abstract void OnDialogueHidden();
}
