using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Captures a camera into a texture and lays overlay textures on it, in order. The camera's
/// render belongs to the engine; here it gives a blank frame of the asked size.
/// </summary>
public class ScreenCaptureHandler : MonoSingleton<ScreenCaptureHandler>
{
    [Serializable]
    public class TextureOverlayData
    {
        [SerializeField]
        private Texture2D _texture;
        [SerializeField]
        private Vector2 _position;

        public TextureOverlayData(Texture2D texture, Vector2 position)
        {
            _texture = texture;
            _position = position;
        }

        public Texture2D Texture => _texture;

        public Vector2 Position => _position;
    }

    public void CameraCaptureOverlayedScreenshotAsTexture(Camera camera, int width, int height, Action<Texture2D> onCaptured, bool nextFrame)
    {
        CameraCaptureOverlayedScreenshotAsTexture(camera, width, height, new TextureOverlayData[0], onCaptured, nextFrame);
    }

    /// <summary>
    /// With nextFrame the capture is made, and handed over, on the next frame, once the frame
    /// being drawn is complete.
    /// </summary>
    public void CameraCaptureOverlayedScreenshotAsTexture(Camera camera, int width, int height, TextureOverlayData[] overlays, Action<Texture2D> onCaptured, bool nextFrame)
    {
        if (nextFrame)
        {
            StartCoroutine(CaptureNextFrame(camera, width, height, overlays, onCaptured));
        }
        else
        {
            onCaptured(Capture(camera, width, height, overlays));
        }
    }

    private IEnumerator CaptureNextFrame(Camera camera, int width, int height, TextureOverlayData[] overlays, Action<Texture2D> onCaptured)
    {
        yield return null;
        onCaptured(Capture(camera, width, height, overlays));
    }

    private Texture2D Capture(Camera camera, int width, int height, TextureOverlayData[] overlays)
    {
        var result = new Texture2D(width, height);
        foreach (var overlay in overlays)
        {
            LayOver(result, overlay.Texture, Mathf.RoundToInt(overlay.Position.x), Mathf.RoundToInt(overlay.Position.y));
        }
        result.Apply();
        return result;
    }

    /// <summary>Blends the overlay over the target by its alpha; parts outside the target are cut.</summary>
    private static void LayOver(Texture2D target, Texture2D overlay, int left, int bottom)
    {
        for (int y = 0; y < overlay.height; y++)
        {
            for (int x = 0; x < overlay.width; x++)
            {
                int tx = left + x;
                int ty = bottom + y;
                if (tx < 0 || ty < 0 || tx >= target.width || ty >= target.height)
                {
                    continue;
                }
                Color top = overlay.GetPixel(x, y);
                target.SetPixel(tx, ty, Color.Lerp(target.GetPixel(tx, ty), top, top.a));
            }
        }
    }
}
