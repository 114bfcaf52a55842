/*
 * Defines FluentValidation extension rules for CAD box files and properties. Each is a Custom rule
 * that adds one failure per problem found, so a single object can report several failures. Null
 * values are skipped rather than reported.
 */
using Calbedex.Plugins.Core.RPC;
using FluentValidation;

internal static class ValidationRules
{
    public static IRuleBuilderOptionsConditions<T, CAD_BoxFile> ValidateBoxFile<T>
     (this IRuleBuilder<T, CAD_BoxFile> ruleBuilder)
    {
        return ruleBuilder.Custom((file, context) =>
        {
            if (file == null) return;

            // A missing name still lets the other checks run, so the messages below may begin with
            // an empty name.
            if (string.IsNullOrEmpty(file.Name))
                context.AddFailure("Missing plan name");

            if(string.IsNullOrEmpty(file.Version))
                context.AddFailure($"{file.Name} is missing a version");

            // Folder, master and area-file IDs are checked only when a version is present and
            // differs from one resolved string; null and 0 both count as missing.
            if (!string.IsNullOrEmpty(file.Version) && file.Version != StringResolver.Resolve(539619973))
            {
                if (file.FolderID == null || file.FolderID == 0)
                        context.AddFailure($"{file.Name} is missing a drawing group");

                if (file.MasterID == null || file.MasterID == 0)
                        context.AddFailure($"{file.Name} is missing a document number");

                if (file.AreaFileID == null || file.AreaFileID == 0)
                        context.AddFailure($"{file.Name} is missing a document area type property");
            }
        });
    }

    public static IRuleBuilderOptionsConditions<T, CAD_BoxProperty> ValidateBoxProperty<T>
        (this IRuleBuilder<T, CAD_BoxProperty> ruleBuilder)
    {
        return ruleBuilder.Custom((property, context) =>
        {
            if (property == null) return;

            // The property passes only when it carries no value at all; text, any dropdown part or
            // a date each add their own failure.
            if (!string.IsNullOrEmpty(property.TextValue))
                context.AddFailure($"Property {property.PropertyName} has leading text");

            if (property.DropdownValue != null) {
                if (!string.IsNullOrEmpty(property.DropdownValue.Value))
                    context.AddFailure($"Dropdown Property {property.PropertyName} has leading value text");

                if(!string.IsNullOrEmpty(property.DropdownValue.SelectedKey))
                    context.AddFailure($"Dropdown Property {property.PropertyName} has leading selected key dropdown properties");

                if(property.DropdownValue.SelectedEntry != null)
                    context.AddFailure($"Dropdown Property {property.PropertyName} has leading selected entry dropdown properties");
            }

            if (property.DateTimeValue.HasValue)
                context.AddFailure($"Propert {property.PropertyName} has a leading date time");
        });
    }
}
