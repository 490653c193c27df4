/*
 * Shortcuts that switch the GameObject owning a component on or off, through the GameObject
 * extensions.
 */
using UnityEngine;

public static class ComponentExtensions
{
    #region Methods

    public static void ActivateGameObject(this Component component)
    {
        component.gameObject.Activate();
    }

    public static void DeactivateGameObject(this Component component)
    {
        component.gameObject.Deactivate();
    }

    #endregion Methods
}
