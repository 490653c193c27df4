using UnityEngine;

/// <summary>
/// Singleton for destruction purpose
/// </summary>
/// <typeparam name="T">Descendant type</typeparam>
public abstract class MonoSingletonDestructable<T> : MonoBehaviour where T : MonoSingletonDestructable<T>
{
    /// <summary>
    /// A newer instance replaces the older one and destroys the older GameObject.
    /// </summary>
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if(Instance != default)
        {
            Destroy(Instance.gameObject);
        }

        Instance = this as T;
    }
}
