/// <summary>
/// Upgrade kinds numbered 1 to 8; the default value 0 is unnamed.
/// </summary>
public enum EUpgradeType
{
    Engine = 1,
    Tire,
    Suspension,
    Awd,
    Balance,
    Gearbox,
    Turbo,
    Fuel,
}
