// Stands in for Eazy Sound Manager's Audio (one playing sound); the demo struct only holds a reference.
namespace EazyTools.SoundManager
{
    public class Audio
    {
    }
}
