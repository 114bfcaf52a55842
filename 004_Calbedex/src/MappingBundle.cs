using System.Collections.Generic;

internal sealed class MappingBundle
{
    public bool IsLocked;
    public List<MappingEntry2> Mappings;
    public List<ExportInfo> Rules;
    public string Source;
}
