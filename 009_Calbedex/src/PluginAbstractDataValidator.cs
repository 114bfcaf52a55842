using FluentValidation;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// Holds a validator for only <see cref="Plugin_AbstractData"/> objects
/// </summary>
internal sealed class PluginAbstractDataValidator : ValidatorBase<Plugin_AbstractData>
{
    /// <summary>
    /// Defines a validator for only <see cref="Plugin_AbstractData"/> objects.
    /// </summary>
    public PluginAbstractDataValidator() :
        base()
    {
        // defines a validation rule for a specific property
        RuleFor(abstractdata => abstractdata.Guid)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .NotEmpty().WithMessage("please supply a value for Guid.");

        // Cascade stops at the first failure, so a null Name reports only the NotNull message,
        // never the empty one as well.
        RuleFor(abstractdata => abstractdata.Name)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .NotEmpty().WithMessage("please supply a value for Name.");
        
        // Separate rule so the control-character check runs independently of the rule above; it
        // builds its message from the Name itself.
        RuleFor(abstractdata => abstractdata.Name)
            .Must(name => !PathHelpers.HasControlChar(name)).WithMessage(x => MessageCatalog.CreateFromStringI(x.Name).Render());
    }
}
