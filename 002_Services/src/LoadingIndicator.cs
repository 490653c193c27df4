using UnityEngine;

/// <summary>
/// Spinner shown while a list waits for the server; it is visible exactly while its object is
/// active.
/// </summary>
public class LoadingIndicator : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
