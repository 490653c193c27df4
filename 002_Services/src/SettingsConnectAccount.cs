/*
 * On start, shows the account state as "unavailable" in the disconnected colour. Pressing the
 * button only plays a click.
 */
using UnityEngine;
using TMPro;

public class SettingsConnectAccount : MonoBehaviour 
{
    public TextMeshProUGUI stateText;
    public Color connectedColor;
    public Color disconnectedColor;
    public bool isConnected = false;

    // Use this for initialization
    public void Start()
    {
        stateText.color = disconnectedColor;
        stateText.text = "unavailable";
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
    }
}
