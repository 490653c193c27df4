/*
 * Base for animated UI panels. Open activates the object, plays the Show state and an optional
 * sound, and fires the open event. Close plays a click and an optional sound, fires the close
 * event and runs a coroutine that plays Hide and deactivates the object 0.25 s later. Subclasses
 * supply DisplayData to fill the panel. DisplaySingleton adds a static Instance: a newly awakened
 * panel destroys the earlier one's GameObject and takes its place.
 */
using ZaldeTra.Localization;
using ZaldeTra.Localization.Supporting.TMPro;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

[RequireComponent(typeof(Animator))]
public abstract class Display<TDisplayData> : MonoBehaviour
{
    #region Variables

    protected Animator animator;
    [Header("Most elegant way would be to remove the _onOpenSound/_onCloseSound and " +
        "call the sound from Unity Event whenever necessary if AudioController interface " +
        "provides that kind of functionality.")]
    [SerializeField]
    private AudioClip _onOpenSound;
    [SerializeField]
    private UnityEvent _onOpen;
    [SerializeField]
    private AudioClip _onCloseSound;
    [SerializeField]
    private UnityEvent _onClose;

    #endregion Variables


    #region Methods

    public abstract void DisplayData(TDisplayData displayData);

    public virtual void Open ()
    {
        this.ActivateGameObject();

        animator.Play("Show");

        if(_onOpenSound != null)
        {
            AudioController.instance.PlaySound(_onOpenSound);
        }

        _onOpen.Invoke();
    }

    public virtual void Close ()
    {
        AudioController.instance.PlayButtonClick();

        if (_onCloseSound != null)
        {
            AudioController.instance.PlaySound(_onCloseSound);
        }

        // The close event fires right away, before the Hide animation finishes and the object is
        // switched off.
        StartCoroutine(HideDialogueAnimation());

        _onClose.Invoke();
    }

    private IEnumerator HideDialogueAnimation ()
    {
        animator.Play("Hide");

        // The wait runs in real time, so the panel still hides when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.25f);

        gameObject.SetActive(false);
    }

    public virtual void Toggle(bool state)
    {
        if(state)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
    }

    #endregion Methods
}

public abstract class DisplaySingleton<TDisplay, TDisplayData> : Display<TDisplayData>
    where TDisplay : DisplaySingleton<TDisplay, TDisplayData>
{
    public static TDisplay Instance { get; private set; }

    protected override void Awake ()
    {
        // A second panel of the same type destroys the first one's GameObject, so only the newest
        // stays registered.
        if(Instance != default)
        {
            Destroy(Instance.gameObject);
        }

        Instance = this as TDisplay;

        base.Awake();
    }
}
