/// <summary>
/// Test-mode settings handed to GamePreferences.Initialize; the released game runs with none, so it
/// carries no settings.
/// </summary>
public class TestModeConfigurator
{
}
