/*
 * Holds a source path, an output path and a string-to-string property map behind plain get/set
 * pairs; nothing is checked, copied or defaulted, so all three start null.
 */
using System.Collections.Generic;

public sealed class ConversionOptions
{
    private string sourcePath;
    private string outputPath;
    private Dictionary<string, string> properties;

    public string GetSourcePath() => sourcePath;

    public void SetSourcePath(string value) => sourcePath = value;

    public string GetOutputPath() => outputPath;

    public void SetOutputPath(string value) => outputPath = value;

    public Dictionary<string, string> GetProperties() => properties;

    public void SetProperties(Dictionary<string, string> value) => properties = value;
}
