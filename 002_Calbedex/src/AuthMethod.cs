#pragma warning disable
#nullable disable

/// <summary>
/// Starts at 1, so a default of 0 matches neither method. Callers pass this to each factory method
/// to choose how the client authenticates.
/// </summary>
internal enum AuthMethod {
    NordeBexAuth = 1,
    ServiceToken = 2,
}
