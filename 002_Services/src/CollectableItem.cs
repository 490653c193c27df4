using System;
using UnityEngine;

/// <summary>
/// Base of the items lying on the track: until collected, the item hovers up and down around the
/// place it was put.
/// </summary>
public class CollectableItem : MonoBehaviour
{
    [SerializeField]
    private float _hoverHeight = 0.1f;
    [SerializeField]
    private float _hoverSpeed = 2f;

    protected bool isCollected;

    private Vector3 _restPosition;

    protected virtual void Start()
    {
        _restPosition = transform.position;
    }

    /// <summary>
    /// The height follows the level time, so calling this more than once a frame changes nothing.
    /// </summary>
    protected void Update()
    {
        if (!isCollected)
        {
            transform.position = _restPosition + new Vector3(0f, _hoverHeight * (float)Math.Sin(Time.timeSinceLevelLoad * _hoverSpeed), 0f);
        }
    }
}
