// Stands in for the Unity engine: Renderer and SpriteRenderer (they keep what is set; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }
}
