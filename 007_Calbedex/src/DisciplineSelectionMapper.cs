using System;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

/// <summary>
/// Some PluginWeb_DisciplineSelection object changes might not have been fetched while the control forms are being populated.
/// This causes some inconsistencies between the selected values and the values that are actually saved on the model.
/// This class has logic that adjusts the PluginWeb_DisciplineSelection objects after all changes have been fetched.
/// </summary>
internal sealed class DisciplineSelectionMapper : IDisciplineSelector
{
    #region Public Methods
    /// <summary>
    /// Fixes the PluginWeb_DisciplineSelection based on given changes. If some inconsistencies are found, they will be fixed.
    /// </summary>
    /// <param name="disciplineSelection">PluginWeb_DisciplineSelection that needs to be fixed</param>
    /// <param name="propertyChanges">Changes the model is tagged with; the first entry is used.</param>
    /// <param name="pm">Selected values of the discipline and subDiscipline dropdowns.</param>
    /// <returns>The fixed PluginWeb_DisciplineSelection object.</returns>
    public PluginWeb_DisciplineSelection FixDisciplineSelection(PluginWeb_DisciplineSelection disciplineSelection, List<PluginWeb_PropertyChanges> propertyChanges, List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> pm)
    {
        //Find TopicIds from both discipline and subDiscipline dropdowns.
        var disciplineKeyValue = pm.Find(vp => (long)vp.Key == GridStage.mns);
        // The subDiscipline entry is looked up by DisciplinePropertyPlugin.FallbackMasterId, the
        // same key used for the subDiscipline change below.
        var subDisciplineKeyValue = pm.Find(vp => (long)vp.Key == DisciplinePropertyPlugin.FallbackMasterId);
        // Only the first set of changes is consulted; with an empty list temp is null and both
        // change lookups yield null.
        var temp = propertyChanges.FirstOrDefault();
        var disciplineChange = temp?.Changes.Find(e => (long)e.Key == GridStage.mns);

        var subDisciplineChange = temp?.Changes.Find(e => (long)e.Key == DisciplinePropertyPlugin.FallbackMasterId);

        // The discipline is fixed first because the subDiscipline branch below reads the updated
        // Discipline and ConstantDiscipline.
        FixDiscipline(disciplineChange, disciplineKeyValue, ref disciplineSelection.Discipline, ref disciplineSelection.ConstantDiscipline, ref disciplineSelection.ConstantValueDiscipline);

        // A subDiscipline is kept only when some discipline exists (selected in the dropdown,
        // saved, or constant) and a subDiscipline was selected.
        if ((disciplineKeyValue != null || !string.IsNullOrEmpty(disciplineSelection.Discipline) || disciplineSelection.ConstantDiscipline) && subDisciplineKeyValue != null)
        {
            FixDiscipline(subDisciplineChange, subDisciplineKeyValue, ref disciplineSelection.SubDiscipline, ref disciplineSelection.ConstantSubDiscipline, ref disciplineSelection.ConstantValueSubDiscipline);
        }
        //No discipline or no subDiscipline selected, so the subDiscipline values are cleared
        else
        {
            // Passing a null selection takes the clearing path in FixDiscipline, resetting all
            // three subDiscipline fields.
            FixDiscipline(null, null, ref disciplineSelection.SubDiscipline, ref disciplineSelection.ConstantSubDiscipline, ref disciplineSelection.ConstantValueSubDiscipline);
        }
        return disciplineSelection;
    }

    /// <summary>
    /// Adjusts constant and non-constant saved values independently based on given changes. Changes are based on what the model has been tagged with and the selected value works as a fallback.
    /// </summary>
    /// <param name="Changes">Changes what revit model is tagged with</param>
    /// <param name="selected">Value that is selected when user creates the form.</param>
    /// <param name="saved">Standard non-constant model tag is being set here</param>
    /// <param name="isConstant">Bool that represents whether constant model tag is being used.</param>
    /// <param name="constantValue">Constant model tag is being set here.</param>
    private void FixDiscipline(Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdObject Changes, Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString selected, ref string saved, ref bool isConstant, ref string constantValue)
    {
        // A null selection clears saved, isConstant and constantValue together, so no stale tag
        // survives.
        switch (selected)
        {
            case null:
                {
                    saved = null;
                    isConstant = false;
                    constantValue = null;
                    break;
                }
            default:
                {
                    // Selecting the constant entry switches to the model's tagged value; the
                    // comparison is exact and culture-invariant.
                    isConstant = selected.Value.Equals(ResourceStringLoader.LookupString(1372584250), StringComparison.InvariantCulture);
                    if (isConstant)
                    {
                        saved = null;
                        // The constant value comes from the model's change, not the dropdown, and
                        // is null when no change was found.
                        constantValue = (string)Changes?.Value;
                    }
                    else
                    {
                        // A regular selection clears constantValue, so the saved and constant
                        // values are never both set.
                        saved = selected.Value;
                        constantValue = null;
                    }
                    break;
                }
        }
    }
    #endregion Public Methods
}
