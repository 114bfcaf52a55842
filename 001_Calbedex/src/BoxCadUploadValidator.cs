/*
 * Checks every entry in Columns through an inheritance validator, so entries of the type
 * BoxCadColumnValidator handles are validated by it.
 */
using Calbedex.Plugins.Core.RPC;
using FluentValidation;

internal sealed class BoxCadUploadValidator : ValidatorBase<CAD_BoxUploadData>
{
    public BoxCadUploadValidator()
    {
        RuleForEach(x => x.Columns).SetInheritanceValidator(polymorphicValidator =>
        {

            polymorphicValidator.Add(new BoxCadColumnValidator());
        });
    }
}
