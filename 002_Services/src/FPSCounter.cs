/*
 * Counts frames and unscaled time while its text object is active. Once half a second or more has
 * gathered, it writes the rounded average and starts a new window. Start applies the stored FPS
 * toggle, and SetActive lets settings change it later.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the frames per second, averaged over half a second, while the settings turn it on.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    private const float REFRESH_SECONDS = 0.5f;

    public static FPSCounter instance { get; private set; }

    [SerializeField] private TextMeshProUGUI _fpsText;

    private int _frames;
    private float _elapsed;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SetActive(GamePreferences.Instance.GetFPSToggle());
    }

    public void SetActive(bool active)
    {
        _fpsText.gameObject.SetActive(active);
    }

    private void Update()
    {
        if (!_fpsText.gameObject.activeSelf)
        {
            return;
        }

        _frames++;
        _elapsed += Time.unscaledDeltaTime;
        if (_elapsed >= REFRESH_SECONDS)
        {
            // Example: 31 frames in 0.52 s give 59.6, which is shown as 60 FPS.
            _fpsText.text = Mathf.RoundToInt(_frames / _elapsed) + " FPS";
            _frames = 0;
            _elapsed = 0f;
        }
    }
}
