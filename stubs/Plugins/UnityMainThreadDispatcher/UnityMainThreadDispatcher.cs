// Stands in for the Unity Main Thread Dispatcher asset: coroutines queued from any thread start on the player loop.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher _instance;
    private readonly Queue<IEnumerator> _queue = new Queue<IEnumerator>();

    /// <summary>The dispatcher of the scene; one is made when the scene has none.</summary>
    public static UnityMainThreadDispatcher Instance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
        }
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    public void Enqueue(IEnumerator action)
    {
        lock (_queue)
        {
            _queue.Enqueue(action);
        }
    }

    private void Update()
    {
        lock (_queue)
        {
            while (_queue.Count > 0)
            {
                StartCoroutine(_queue.Dequeue());
            }
        }
    }
}
