/// <summary>
/// Scroll directions, with Up as the default value 0.
/// </summary>
public enum EScrollDirection
{
    Up = 0,
    Down
}
