/*
 * Contract for an exporter that reports its tolerance, title and properties, builds named segment
 * and arc items from a value, writes sheet, group and nested records from shapes or point
 * outlines, supplies default and override settings, and saves the result to a path.
 */
using System.Collections.Generic;

public interface IDataExporter
{
    double GetTolerance();
    string GetTitle();
    Dictionary<string, object> GetProperties();
    cm CreateSegment(string name, double value);
    cm CreateArc(string name, double value);
    void WriteSheetRecords(string name, List<cm> items, List<arh> records, List<afs> shapes, double x, double y, double z);
    void WriteSheetRecords(string name, List<cm> items, List<arh> records, List<List<Point2D2>> outlines, double scale);
    void WriteGroupRecords(string name, List<arh> records, List<afs> shapes);
    void WriteGroupRecords(string name, List<arh> records, List<List<Point2D2>> outlines, double scale);
    void WriteNestedRecords(string name, List<arh> records, List<List<Point2D2>> outlines);
    beq GetDefaultSettings();
    beq GetOverrideSettings();
    void Save(string path);
}
