/*
 * Destroys every child of a transform, either at the end of the frame with Destroy or at once with
 * DestroyImmediate.
 */
using UnityEngine;

public static class TransformExtensions
{
    #region Methods

    public static void DestroyChildren(this Transform transform)
    {
        for(int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    public static void DestroyChildrenImmediate(this Transform transform)
    {
        // Counting down keeps the indices valid while DestroyImmediate removes children from the
        // list.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    #endregion Methods
}
