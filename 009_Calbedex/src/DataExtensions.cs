using System.Collections.Generic;

internal static class DataExtensions
{
    /// <summary>
    /// Clears the old lists before loading; the loader fills the formats through its out parameter,
    /// and they are then reversed in place.
    /// </summary>
    public static void ReplaceParsedEntries(this UploadSettings settings, string path, Dictionary<string, string[]> mappings)
    {
        settings.Models?.Clear();
        settings.ModelFormats?.Clear();
        settings.Models = ShapeClipper.LoadShapes(path, out settings.ModelFormats, mappings, false);
        settings.ModelFormats.Reverse();
    }

    /// <summary>
    /// Takes the caller's lists without copying, so the reversal also reorders the caller's block
    /// list.
    /// </summary>
    public static void ReplaceEntries(this UploadSettings settings, List<ShapeBase> shapes, List<DrawingIo.BlockRecord> blocks)
    {
        settings.Models?.Clear();
        settings.ModelFormats?.Clear();
        settings.Models = shapes;
        settings.ModelFormats = blocks;
        settings.ModelFormats.Reverse();
    }

    /// <summary>
    /// The text scale is fixed at 1.16, meaning a text size of 100 becomes 116; the enabled flag
    /// follows whether the override colour changed.
    /// </summary>
    internal static CalculationSettings ToOptions(this ViewerSettings settings)
    {
        var options = new CalculationSettings();
        options.SetOverrideColor(settings.GetOverrideColor());
        options.SetEnabled(settings.hasOverrideColorChanged);
        options.SetTextScale(1.16);
        options.SetProperties(settings.GetOptions());
        return options;
    }

    /// <summary>
    /// Copies only temp folder, subtitle and visibility; the override colour and options are not carried over.
    /// </summary>
    internal static ConnectionOptions ToSummary(this ViewerSettings settings)
    {
        var summary = new ConnectionOptions();
        summary.path = settings.GetTempFolder();
        summary.source = settings.GetSubtitle();
        summary.isVisible = settings.GetVisible();
        return summary;
    }
}
