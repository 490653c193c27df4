// Stands in for the Unity engine: Camera (a view looking along +z; rotation is not applied) and RectTransformUtility.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }

        /// <summary>The screen's size (UnityEngine.StandIn.Device sets it).</summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object, or null.</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

        // Half the view's height at the given distance in front of the camera.
        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
        }

        /// <summary>Pixels (and z as the distance in front of the camera) to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            float x = (position.x / pixelWidth * 2f - 1f) * halfHeight * aspect;
            float y = (position.y / pixelHeight * 2f - 1f) * halfHeight;
            return transform.position + new Vector3(x, y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float halfHeight = HalfHeight(d.z);
            if (Math.Abs(halfHeight) < 1e-7f)
            {
                // A point on the camera's own plane has no projection; Unity gives zero.
                return Vector3.zero;
            }
            return new Vector3((d.x / (halfHeight * aspect) + 1f) * 0.5f * pixelWidth, (d.y / halfHeight + 1f) * 0.5f * pixelHeight, d.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Without a camera (an overlay canvas) world and screen points are the same.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
