/*
 * Switches the gameplay HUD between states with its Animator. Demo levels start hidden, other
 * levels keep the animator off until OnGameStarted shows the pause button, and OnGameOver stops
 * input on the CanvasGroup before playing Hide.
 */
using UnityEngine;

public class GameplayHudController : MonoBehaviour
{
    public GameObject pauseButton;

    private Animator animator;
    private CanvasGroup cg;

    [SerializeField]
    private bool isDemoLevel;

    private void Start()
    {
        animator = GetComponent<Animator>();
        cg = GetComponent<CanvasGroup>();
        if (isDemoLevel)
        {
            animator.Play("Hide");
        }
        else
        {
            // With the animator off, the HUD stays as laid out in the scene until a later call
            // enables it.
            animator.enabled = false;
        }
    }

    public void HideUI()
    {
        animator.Play("Hide");
    }

    public void OnGameStarted()
    {
        pauseButton.SetActive(true);
        animator.enabled = true;
        animator.Play("PauseButtonAnimation");
    }

    public void OnGameOver()
    {
        cg.blocksRaycasts = false;
        cg.interactable = false;
        animator.enabled = true;
        animator.Play("Hide");
    }
}
