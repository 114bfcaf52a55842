/*
 * Fills the discipline and sub-discipline fields of a selection from the project's preset
 * disciplines and the first received change set. Each field ends up holding a plain preset value,
 * or a constant flag plus a constant value taken from the change, or it is cleared. SetActual
 * applies this rule to one field at a time through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class DisciplineSelectionMapper : IDisciplineSelectionUpdater
{
    public PluginWeb_DisciplineSelection UpdateSelection(PluginWeb_DisciplineSelection update,
        List<PluginWeb_PropertyChanges> receivedChanges, List<KeyValueRpc_IdString> projectPresetDisciplines)
    {
        var discipline = projectPresetDisciplines.Find(e => (long)e.Key == DisciplineKeys.Discipline);
        var subDiscipline = projectPresetDisciplines.Find(e => (long)e.Key == FieldKeys.SubDiscipline);

        // Only the first change set is read; with none, every constant value comes out null.
        var firstChange = receivedChanges.FirstOrDefault();
        var disciplineValue = firstChange?.Changes.Find(e => (long)e.Key == DisciplineKeys.Discipline);
        SetActual(disciplineValue, discipline, ref update.Discipline, ref update.ConstantDiscipline, ref update.ConstantValueDiscipline);

        // After SetActual, a missing discipline preset has already cleared Discipline and
        // ConstantDiscipline, so this test comes down to both presets being present.
        if ((discipline != null || !string.IsNullOrEmpty(update.Discipline) || update.ConstantDiscipline) && subDiscipline != null)
        {
            var subValue = firstChange?.Changes.Find(e => (long)e.Key == FieldKeys.SubDiscipline);
            SetActual(subValue, subDiscipline, ref update.SubDiscipline, ref update.ConstantSubDiscipline, ref update.ConstantValueSubDiscipline);
        }
        else
        {
            SetActual(null, null, ref update.SubDiscipline, ref update.ConstantSubDiscipline,
                ref update.ConstantValueSubDiscipline);
        }

        return update;
    }
    
    private void SetActual(KeyValueRpc_IdObject? u, KeyValueRpc_IdString? r, ref string? v, ref bool c, ref string? cv)
    {
        if (r is null)
        {
            v = null;
            c = false;
            cv = null;
            return;
        }

        // The preset value is matched exactly against a fixed string from StringTable; a match
        // marks the field as constant and takes its value from the change instead.
        c = r.Value.Equals(StringTable.kjf(1874071299), StringComparison.InvariantCulture);
        if (c)
        {
            v = null;
            cv = (string?)u?.Value;
            return;
        }

        v = r.Value;
        cv = null;
    }
}
