/*
 * Static front for reporting: a process-wide enabled flag, logging calls passed on to Logging, and
 * report export. Each PublishReport makes a new SchemaExportSession, fills it through
 * SchemaBuilder and then hands it to DataExporter.ExportToExcel for the given location. The
 * session must be filled before export.
 */
using System;
using System.Collections.Generic;

internal sealed class ReportHelper
{
    /// <summary>
    /// Static, so it is shared by every caller; nothing in this class reads it except IsEnabled.
    /// </summary>
    private static bool enabled;
    public static bool IsEnabled()
    {
        return enabled;
    }
    public static void SetEnabled(bool value) => enabled = value;

    public static void LogInfo(string message) => Logging.LogMessage(message);

    /// <summary>
    /// Warnings go to Logging.LogException rather than LogMessage.
    /// </summary>
    public static void LogWarning(string message) => Logging.LogException(message);

    public static void SetLogHandler(Action<System.Reflection.MethodBase, string> action) => Logging.SetExceptionLogger(action);

    public static void PublishReport(string target, string location, Dictionary<string, string[]> schema, ReportOptions options)
    {
        SchemaExportSession session = new SchemaExportSession();
        SchemaBuilder.PopulateSchema(session, target, schema);
        DataExporter.ExportToExcel(options, session, location, false);
    }

    public static void PublishReport(List<AttributeEntity> entities, List<AttributeSchema.StructuredAttribute> structuredAttributes, string location, ReportOptions options)
    {
        SchemaExportSession session = new SchemaExportSession();
        SchemaBuilder.PopulateSchema(session, entities, structuredAttributes);
        DataExporter.ExportToExcel(options, session, location, false);
    }

    public static bool HasMatch(string discipline, List<AttributeEntity> entities)
    {
        return AttributeMatcher.HasMatch(discipline, entities);
    }
}
