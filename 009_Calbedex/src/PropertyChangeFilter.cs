/*
 * FluentValidation validator for property change lists. Every change must pass IsValidValue, which
 * only limits string values of the discipline and sub-discipline keys.
 */
using FluentValidation;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PropertyChangeFilter : ValidatorBase<PluginWeb_PropertyChanges>
{
    public PropertyChangeFilter() => RuleForEach(changes => changes.Changes).Must(IsValidValue);

    private bool IsValidValue(KeyValueRpc_IdObject entry)
    {
        var isValid = true;
        // Other keys and non-string values pass. Discipline text must be shorter than 256
        // characters and contain no control character.
        if ((long)entry.Key == DisciplineKeys.Discipline || (long)entry.Key == FieldKeys.SubDiscipline)
        {
            var text = entry.Value as string;
            if (text != null)
            {
                isValid &= text.Length < 256;
                isValid &= !PathHelpers.HasControlChar(text);
            }
        }

        return isValid;
    }
}
