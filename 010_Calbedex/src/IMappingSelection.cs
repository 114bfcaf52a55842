using System;
using System.Collections.Generic;

public interface IMappingSelection
{
    /// <summary>
    /// Wrapping Identifier2 in Nullable shows it is a value type. Null here means no id is set.
    /// </summary>
    Identifier2? GetSelectedId();

    void SetSelectedId(Identifier2? id);

    List<IDrawingRecord> GetItems();

    string GetLabel();

    Identifier2? GetDefaultId();

    string GetDescription();
}
