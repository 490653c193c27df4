using UnityEngine;

/// <summary>
/// Values shared by many screens.
/// </summary>
public static class VariableReferences
{
    /// <summary>
    /// Colour of a price the player cannot afford.
    /// </summary>
    public static readonly Color redTextColor = new Color(0.9f, 0.2f, 0.2f, 1f);
}
