/*
 * Validates an uploaded web file: a file-level registry check is always registered, and a name
 * check against AllowedModelExtension is added only when checkFilePath is true.
 */
using FluentValidation;
using Calbedex.Plugins.Core.RPC;

/// <summary>
/// Internal validator for validating a file meets BoxCAD settings.
/// </summary>
internal sealed class BoxCadValidator : ValidatorBase<WebFileUpload>
{
    public BoxCadValidator(BoxCADSettings boxCADSettings, bool checkFilePath = true)
    {
        RuleFor(file => file).SetInheritanceValidator(validator =>
        {
            validator.Add(new FileValidatorRegistry(checkFilePath));
        });
        // The same flag is also passed into FileValidatorRegistry above.
        if (checkFilePath)
        {
            RuleFor(file => file.FileName).SetInheritanceValidator(validator =>
            {
                validator.Add(new StringPresenceValidator(boxCADSettings.AllowedModelExtension));
            });
        }
    }
}
