/*
 * Holds a project's name, members, owner and description, with public, archived, comment and
 * export flags.
 */
using System.Collections.Generic;

internal sealed class ProjectSettings
{
    public string Name;
    public List<OperationContext> Members;
    public bool IsPublic;
    public bool IsArchived;
    public DataTypeDescriptor Owner;
    public string Description;
    public bool AllowComments;
    public bool AllowExport;
}
