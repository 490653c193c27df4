/*
 * Keeps the first instance of T as the static Instance and destroys the GameObject of any later
 * one; a first instance at the scene root also survives scene loads.
 */
using System;
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;

            if (Instance.transform.parent == null)
            {
                DontDestroyOnLoad(Instance.gameObject);
            }
        }
        else if (Instance != this)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
