/*
 * Validates export options by handing the whole object to a plugin data validator, and stops at
 * the first failing rule.
 */
using FluentValidation;
using System.CodeDom.Compiler;

internal sealed class RequestValidator : ValidatorBase<ExportOptionsData>
{
    public RequestValidator()
    {
        base.ClassLevelCascadeMode = CascadeMode.Stop;
        base.RuleFor(data => data).SetInheritanceValidator(rule => rule.Add<ExportOptionsData>(new PluginDataValidator()));
    }
}
