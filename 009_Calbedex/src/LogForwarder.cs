using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class LogForwarder
{
    private static bool _enabled;

    public static bool GetEnabled()
    {
        return _enabled;
    }

    public static void SetEnabled(bool enabled)
    {
        _enabled = enabled;
    }

    public static void WriteInfo(string value)
    {
        PageExporter.SetToolPath(value);
    }

    public static void WriteWarning(string value)
    {
        PageExporter.SetDataFolder(value);
    }

    public static void SetLogHandler(Action<MethodBase, string> handler)
    {
        PageExporter.SetLogger(handler);
    }

    public static void Export(string source, string outputPath, Dictionary<string, string[]> entries, ViewerSettings settings)
    {
        // Each export builds its own UploadSettings, so no entries carry over between calls.
        UploadSettings uploadSettings = new UploadSettings();
        DataExtensions.ReplaceParsedEntries(uploadSettings, source, entries);
        PrintLayout.CreatePrintJob(settings, uploadSettings, outputPath, false);
    }

    public static void Export(List<ShapeBase> shapes, List<DrawingIo.BlockRecord> blocks, string outputPath, ViewerSettings settings)
    {
        UploadSettings uploadSettings = new UploadSettings();
        DataExtensions.ReplaceEntries(uploadSettings, shapes, blocks);
        PrintLayout.CreatePrintJob(settings, uploadSettings, outputPath, false);
    }

    public static bool Validate(string path, List<ShapeBase> shapes)
    {
        return ImageProcessor.ReplaceDuplicateImages(path, shapes);
    }
}
