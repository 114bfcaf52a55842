/*
 * Builds the item list for this container: five base entries, three finish-schedule entries only
 * when the flag is set, then TitleProperty.
 */
using System.Collections.Generic;

internal class ValidationRules : ItemContainer
{
    public ValidationRules(bool includeFinishSchedules)
    {
        SetItems(new List<BoxProperty>
        {
            new FileMappingProvider(),
            new ModelPropertyDefinition(),
            new DisciplineKeys(),
            new FieldKeys(),
            new IfcPropertyDefinition()
        });
        if (includeFinishSchedules)
        {
            GetItems().Add(new GpsSyncedDateProperty());
            GetItems().Add(new FolderPropertyProvider());
            GetItems().Add(new FileNameProperty());
        }
        // Added after the optional block, so it is always last: item six, or nine with the flag.
        GetItems().Add(new TitleProperty());
    }
}
