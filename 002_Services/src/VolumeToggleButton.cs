using UnityEngine;

/// <summary>
/// The music or sound switch of the settings; the child object shows whether it is on.
/// </summary>
public class VolumeToggleButton : MonoBehaviour
{
    public GameObject toggle;
    public bool isMusic;

    public void Initialize()
    {
        toggle.SetActive(isMusic ? GamePreferences.Instance.GetMusicToggle() : GamePreferences.Instance.GetSoundToggle());
    }

    public void OnButtonPressed()
    {
        bool turnedOn = !toggle.activeSelf;
        if (isMusic)
        {
            GamePreferences.Instance.SetMusicToggle(turnedOn);
            AudioController.instance.UpdateMusicVolume();
        }
        else
        {
            GamePreferences.Instance.SetSoundToggle(turnedOn);
        }
        toggle.SetActive(turnedOn);
        AudioController.instance.PlayButtonClick();
    }
}
