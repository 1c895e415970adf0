using Google.Protobuf.WellKnownTypes;

/// <summary>
/// Conversions between .NET values and protobuf messages, shared by the server and the library.
/// </summary>
public static class ProtoHelper
{
    #region Timestamps

    /// <summary>
    /// The time as a protobuf Timestamp. A time that is not marked UTC keeps its clock value and
    /// is only relabelled as UTC, as the rest of the program stores its times, so 2024-03-01
    /// 00:00 stays 2024-03-01 00:00 whatever the server time zone. DateTime.MinValue gives
    /// 0001-01-01T00:00:00Z.
    /// </summary>
    public static Timestamp GetTimestamp(DateTime time)
    {
        return Timestamp.FromDateTime(time.Kind == DateTimeKind.Utc ? time : DateTime.SpecifyKind(time, DateTimeKind.Utc));
    }

    #endregion
}
