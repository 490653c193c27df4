using System;

/// <summary>
/// Converts between UTC times and Unix timestamps in whole seconds, as the saved state and the
/// server messages keep them.
/// </summary>
public static class DateTimeUtils
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static int ConvertDateTimeToUnixTimestamp(DateTime dateTime)
    {
        return (int) (dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    public static DateTime ConvertUnixTimestampToDateTime(int timestamp)
    {
        return UnixEpoch.AddSeconds(timestamp);
    }

    /// <summary>
    /// A missing timestamp stays a missing time.
    /// </summary>
    public static DateTime? ConvertUnixTimestampToDateTime(int? timestamp)
    {
        return timestamp.HasValue ? ConvertUnixTimestampToDateTime(timestamp.Value) : (DateTime?) null;
    }
}
