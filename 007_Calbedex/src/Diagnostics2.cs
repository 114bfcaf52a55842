/*
 * Keeps a static on/off flag and forwards calls to document export and image helpers. LogInfo,
 * LogWarning and SetLogHandler pass their argument unchanged to the DocumentExporter setters for
 * converter path, cache root and error handler. Each SendMessage overload fills a new Drawing,
 * either from text plus data or from elements plus page markers, and then exports it to the
 * target.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Diagnostic switches and document export shortcuts
/// </summary>
internal sealed class Diagnostics2 {
    #region variables

    /// <summary>
    /// Process-wide flag, read and written only through IsEnabled and SetEnabled; it starts as
    /// false.
    /// </summary>
    private static bool _enabled;

    #endregion

    #region public methods

    public static bool IsEnabled() {
        return _enabled;
    }

    public static void SetEnabled(bool value) {
        _enabled = value;
    }

    public static void LogInfo(string message) {
        DocumentExporter.SetConverterPath(message);
    }

    public static void LogWarning(string message) {
        DocumentExporter.SetCacheRoot(message);
    }

    public static void SetLogHandler(Action<MethodBase, string> handler) {
        DocumentExporter.SetErrorHandler(handler);
    }

    public static void SendMessage(string message, string title, Dictionary<string, string[]> data, LogTarget target) {
        Drawing drawing = new Drawing();
        ViewMappingExtensions.ReplaceContents(drawing, message, data);
        FileExporter.ExportToFile(target, drawing, title, false);
    }

    public static void SendMessage(List<ElementBase> elements, List<DrawingConverter.PageMarker> markers, string title, LogTarget target) {
        Drawing drawing = new Drawing();
        ViewMappingExtensions.ReplaceContents(drawing, elements, markers);
        FileExporter.ExportToFile(target, drawing, title, false);
    }

    /// <summary>
    /// Returns whatever CompressDocumentImages reports for the message and elements.
    /// </summary>
    public static bool HasMatchingRole(string message, List<ElementBase> elements) {
        return ImageCompressor.CompressDocumentImages(message, elements);
    }

    #endregion
}
