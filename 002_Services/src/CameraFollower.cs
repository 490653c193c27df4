/*
 * Switches the Cinemachine view from the vehicle camera to the player camera when the rider
 * dismounts. Outside demo levels it can also ease the time scale down to minTimeScale and then to
 * a full stop. SlowdownTime chains into StopTime, and StopSlowdown cancels both and freezes time
 * at once.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;

public class CameraFollower : MonoSingleton<CameraFollower>
{
    public float minTimeScale;
    public float slowdownDuration;
    public float gameoverStopDuration;
    public bool slowdownOnDismount;

    public CinemachineBrain brain;
    public CinemachineVirtualCamera VehicleVCam;
    public CinemachineVirtualCamera PlayerVCam;

    public void OnPlayerDismount()
    {
        StartCoroutine(BlendCameras());

        if(slowdownOnDismount && DemoLevelManager.Instance == null)
        {
            StartCoroutine(SlowdownTime());
        }
    }

    public void OnPlayerExitDismount()
    {
        StartCoroutine(BlendCameras());
    }

    private IEnumerator BlendCameras()
    {
        PlayerVCam.gameObject.SetActive(true);
        // A real-time wait still ends while time is slowed, and it gives the brain a moment to
        // begin blending before IsBlending is polled.
        yield return new WaitForSecondsRealtime(0.1f);
        while (brain.IsBlending)
        {
            yield return null;
        }
        VehicleVCam.gameObject.SetActive(false);
    }

    private IEnumerator SlowdownTime()
    {
        float accum = 0;
        while (accum <= slowdownDuration)
        {
            // The counter advances a fixed 1/60 per physics step rather than by elapsed time.
            // Example: minTimeScale 0.2 at t 0.5 gives 0.2 + 0.8 × 0.5 = 0.6.
            accum += 1f / 60f;

            float t = accum / slowdownDuration;

            Time.timeScale = minTimeScale + ((1f - minTimeScale) * (1f - Mathf.Clamp01(t)));
            // Scaling fixedDeltaTime with timeScale keeps physics stepping at the same rate per
            // real second.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            yield return new WaitForFixedUpdate();
        }
        StartCoroutine(StopTime());
    }

    private IEnumerator StopTime()
    {
        float accum = 0;
        while (accum <= gameoverStopDuration)
        {
            accum += 1f / 60f;

            float t = accum / gameoverStopDuration;

            Time.timeScale = minTimeScale - (minTimeScale * Mathf.Clamp01(t));
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
            yield return new WaitForFixedUpdate();
        }

        Time.timeScale = 0;
        Time.fixedDeltaTime = 0;
    }

    public void StopSlowdown()
    {
        StopAllCoroutines();
        Time.timeScale = 0;
        Time.fixedDeltaTime = 0;
    }
}
