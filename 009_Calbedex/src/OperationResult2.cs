/// <summary>
/// Carries a path, a success flag and a message for one operation, and converts implicitly to bool
/// as true only for a non-null successful result.
/// </summary>
public sealed class OperationResult2
{
    public string Path;
    public bool Success;
    public string Message;

    public OperationResult2()
    {
    }

    public OperationResult2(string path, bool success, string message)
    {
        Path = path;
        Success = success;
        Message = message;
    }

    /// <summary>
    /// Success gets an empty message; failure gets a fixed prefix and suffix around the path.
    /// </summary>
    public OperationResult2(string path, bool success)
    {
        Path = path;
        Success = success;
        Message = success ? string.Empty : StringTable.kjf(1874124217) + path + StringTable.kjf(1874124105);
    }

    public static OperationResult2 CreateFailure(string path, string message)
    {
        return new OperationResult2(path, false, message);
    }

    public static implicit operator bool(OperationResult2 result)
    {
        return result != null && result.Success;
    }
}
