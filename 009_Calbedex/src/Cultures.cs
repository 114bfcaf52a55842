using System.Globalization;
using System.IO;
using System.Threading;

/// <summary>
/// The culture that numbers in the converters' text and the model files are read and written in:
/// a '.' decimal point whatever the user's regional settings.
/// </summary>
internal static class Cultures
{
    public static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    public static readonly CultureInfo Numbers = CultureInfo.InvariantCulture;
    public static readonly CultureInfo Default = CultureInfo.InvariantCulture;

    /// <summary>
    /// Sets the calling thread to the invariant culture before converter output is parsed.
    /// </summary>
    public static void SetInvariantThreadCulture()
    {
        Thread.CurrentThread.CurrentCulture = Invariant;
    }

    /// <summary>
    /// The path of a file with this name in the user's temporary folder.
    /// </summary>
    public static string GetTempFilePath(string fileName)
    {
        return Path.Combine(Path.GetTempPath(), fileName);
    }
}
