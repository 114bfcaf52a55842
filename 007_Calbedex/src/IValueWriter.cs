/*
 * Writes one or many string values to an agv and reports which values it supports.
 */
using System.Collections.Generic;

internal interface IValueWriter {
    void WriteValue(agv writer, string value);
    void WriteValues(agv writer, IEnumerable<string> values);
    bool IsSupported(string value);
}
