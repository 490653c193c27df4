/*
 * Shows a game-over banner in one of three variants: driver down, head flip or out of fuel. Each
 * On* method shows one variant, hides the others and activates the panel. When the panel first
 * starts, it plays "Show", waits delay real seconds, plays "Hide" and tells the gameplay
 * controller the game is over. OnSkippedPressed ends the game immediately.
 */
using System.Collections;
using UnityEngine;

public class DriverDownHUDController : MonoBehaviour
{
    public GameObject driverDownState;
    public GameObject headFlipState;
    public GameObject outOfFuelState;
    public float delay = 5f;

    private void Start()
    {
        // Start runs only on the first activation, so the countdown happens once per component
        // lifetime.
        StartCoroutine(ContinueDelay());
    }

    private IEnumerator ContinueDelay()
    {
        GetComponent<Animator>().Play("Show");
        yield return new WaitForSecondsRealtime(delay);
        GetComponent<Animator>().Play("Hide");
        GameObject.FindGameObjectWithTag("GameplayController").GetComponent<GameplayStateController>().OnGameOver();
    }

    public void OnDriverDown()
    {
        headFlipState.SetActive(false);
        outOfFuelState.SetActive(false);
        gameObject.SetActive(true);
        driverDownState.SetActive(true);
    }

    public void OnHeadFlip()
    {
        driverDownState.SetActive(false);
        outOfFuelState.SetActive(false);
        gameObject.SetActive(true);
        headFlipState.SetActive(true);
    }

    public void OnOutOfFuel()
    {
        headFlipState.SetActive(false);
        driverDownState.SetActive(false);
        gameObject.SetActive(true);
        outOfFuelState.SetActive(true);
    }

    public void OnPauseExit()
    {
        headFlipState.SetActive(false);
        driverDownState.SetActive(false);
        outOfFuelState.SetActive(false);
        GameObject.FindGameObjectWithTag("Vehicle").GetComponentInChildren<PlayerController>().OnPauseExit();
        gameObject.SetActive(true);
        // Start runs before the object's first frame, not during SetActive. So on a first
        // activation, the countdown still uses this 10-second delay even though it is set after
        // activating the panel.
        delay = 10f;
    }

    public void OnSkippedPressed()
    {
        // Stops ContinueDelay so that OnGameOver is not called a second time when the countdown
        // ends.
        StopAllCoroutines();
        GetComponent<Animator>().Play("Hide");
        GameObject.FindGameObjectWithTag("GameplayController").GetComponent<GameplayStateController>().OnGameOver();
    }
}
