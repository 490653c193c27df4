public partial class GameSparksConnectionVerificationDisplay
{
    /// <summary>
    /// The connection screen shows no data of its own; the type only completes the display's
    /// generic signature.
    /// </summary>
    public struct GameSparksConnectionVerificationDisplayData
    {
    }
}
