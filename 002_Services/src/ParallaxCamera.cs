/// <summary>
/// The camera of the parallax background; the newest one of the loaded scenes is the one used
/// (its render is laid under the game-over screenshot).
/// </summary>
public class ParallaxCamera : MonoSingletonDestructable<ParallaxCamera>
{
}
