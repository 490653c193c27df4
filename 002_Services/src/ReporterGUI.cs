using UnityEngine;

/// <summary>
/// Looks up the Reporter component once in Awake and forwards each OnGUI call to it.
/// </summary>
public class ReporterGUI : MonoBehaviour
{
	private Reporter reporter;
	void Awake()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}

	void OnGUI()
	{
		reporter.OnGUIDraw();
	}
}
