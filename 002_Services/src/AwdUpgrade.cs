using System;

/// <summary>
/// One level of a vehicle's roll-cage (AWD) upgrade.
/// </summary>
[Serializable]
public class AwdUpgrade
{
    public float balance;
}
