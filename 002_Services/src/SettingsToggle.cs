/*
 * Shows or hides the toggle's indicator object to reflect an on/off setting.
 */
using UnityEngine;

public class SettingsToggle : MonoBehaviour 
{
	public GameObject toggle;
	public void Initialize(bool turnedOn)
	{
		toggle.SetActive(turnedOn);
	}	

	public void OnButtonPressed()
	{
		toggle.SetActive(!toggle.activeSelf);
	}
}
