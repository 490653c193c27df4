using System.Collections;
using UnityEngine;

/// <summary>
/// A short hint that shows for a while and then hides itself.
/// </summary>
public class TooltipHint : MonoBehaviour
{
    [SerializeField] private GameObject _hint;
    [SerializeField] private float _showSeconds = 2f;

    private Coroutine _hideCoroutine;

    public void Show()
    {
        Hide();
        _hint.SetActive(true);
        _hideCoroutine = StartCoroutine(HideLater());
    }

    public void Hide()
    {
        if (_hideCoroutine != null)
        {
            StopCoroutine(_hideCoroutine);
            _hideCoroutine = null;
        }
        _hint.SetActive(false);
    }

    /// <summary>
    /// Called when a dialogue closes, so no hint is left on screen.
    /// </summary>
    public void Reset()
    {
        Hide();
    }

    private IEnumerator HideLater()
    {
        // Realtime, so the hint also goes away while the game is paused.
        yield return new WaitForSecondsRealtime(_showSeconds);
        _hideCoroutine = null;
        _hint.SetActive(false);
    }
}
