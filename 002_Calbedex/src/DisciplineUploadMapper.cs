/*
 * Fills in the discipline and sub-discipline of an upload selection from upload configuration
 * entries and from the first set of property changes. ResolveDiscipline finds the config entries
 * by key. It passes each field trio by reference to ApplyDiscipline, which overwrites those fields
 * in place.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class DisciplineUploadMapper : IDisciplineResolver
{
    public PluginWeb_DisciplineSelection ResolveDiscipline(PluginWeb_DisciplineSelection disciplineSelection, List<PluginWeb_PropertyChanges> spaceObjectChanges, List<KeyValueRPC_IDString> uploadConfigs)
    {
        KeyValueRPC_IDString str = uploadConfigs.Find(to => (long) to.Key == DisciplineKeys.Discipline);
        KeyValueRPC_IDString str2 = uploadConfigs.Find(app => (long) app.Key == SubDisciplineKeys.SubDiscipline);
        // Only the first change set is consulted; with an empty list, changes is null, so both
        // change lookups yield null.
        PluginWeb_PropertyChanges changes = spaceObjectChanges.FirstOrDefault<PluginWeb_PropertyChanges>();
        KeyValueRPC_IDObject obj2 = changes?.Changes.Find(dwg => (long) dwg.Key == DisciplineKeys.Discipline);
        this.ApplyDiscipline(obj2, str, ref disciplineSelection.Discipline, ref disciplineSelection.ConstantDiscipline, ref disciplineSelection.ConstantValueDiscipline);
        // The sub-discipline is resolved only when a discipline is present and a sub-discipline
        // config exists; otherwise its three fields are cleared. A discipline counts as present if
        // it is configured, already set, or constant.
        if ((str != null || !string.IsNullOrEmpty(disciplineSelection.Discipline) || disciplineSelection.ConstantDiscipline) && str2 != null)
        {
            KeyValueRPC_IDObject obj3 = changes?.Changes.Find(key => (long) key.Key == SubDisciplineKeys.SubDiscipline);
            this.ApplyDiscipline(obj3, str2, ref disciplineSelection.SubDiscipline, ref disciplineSelection.ConstantSubDiscipline, ref disciplineSelection.ConstantValueSubDiscipline);
        }
        else
        {
            this.ApplyDiscipline(null, null, ref disciplineSelection.SubDiscipline, ref disciplineSelection.ConstantSubDiscipline, ref disciplineSelection.ConstantValueSubDiscipline);
        }
        return disciplineSelection;
    }

    /// <summary>
    /// A null config clears all three outputs. If the config value equals the resolved marker
    /// string, the field becomes constant and takes its value from the matching change, or null
    /// when there is none. Any other config value is used directly as the field value.
    /// </summary>
    private void ApplyDiscipline(KeyValueRPC_IDObject change, KeyValueRPC_IDString config, ref string value, ref bool isConstant, ref string constantValue)
    {
        if (config == null)
        {
            value = null;
            isConstant = false;
            constantValue = null;
            return;
        }
        isConstant = config.Value.Equals(StringResolver.ResolveString(-1736891157), StringComparison.InvariantCulture);
        if (isConstant)
        {
            value = null;
            constantValue = (string) change?.Value;
            return;
        }
        value = config.Value;
        constantValue = null;
    }
}
