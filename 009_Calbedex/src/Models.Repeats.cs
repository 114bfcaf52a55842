// Repeats of classes that the build takes from fuller or equal copies (001 Point2D, 005 Size2D,
// 009 ConnectionInfo.cs), moved out of Models.cs so that the rest of Models.cs builds.

public struct Point2D
{
    public double X;
    public double Y;
}

/// <summary>
/// Holds the password as a plain string in memory.
/// </summary>
internal sealed class ConnectionInfo
{
    public string Host;
    public string UserName;
    public string Password;
}

public struct Size2D
{
    public double Width;
    public double Height;
}
