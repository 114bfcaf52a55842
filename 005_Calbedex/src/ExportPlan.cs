/*
 * Collects an export plan: a validity flag, room entries, warning bundles and a summary text, with
 * both lists null until assigned.
 */
using System.Collections.Generic;

internal sealed class ExportPlan
{
    public bool IsValid;
    public List<RoomRecord> Entries;
    public List<ModelBundle> Warnings;
    public string Summary;
}
