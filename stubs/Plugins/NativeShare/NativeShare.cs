// Stands in for the NativeShare plugin (the device's share sheet): keeps what was last shared.
public static class NativeShare
{
    public static string SharedFilePath { get; private set; }
    public static string SharedText { get; private set; }

    public static void ShareFile(string filePath, string text)
    {
        SharedFilePath = filePath;
        SharedText = text;
    }
}
