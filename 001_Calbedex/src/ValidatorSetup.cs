/*
 * Validator for ProjectExporter3: AddRules registers a FileValidator for that type, and
 * FormatLabel places the exporter's Name between two resolved strings.
 */
using FluentValidation.Validators;

internal sealed class ValidatorSetup : ValidatorBase<ProjectExporter3>
{
    private static void AddRules(PolymorphicValidator<ProjectExporter3, ProjectExporter3> validator)
    {
        validator.Add<ProjectExporter3>(new FileValidator());
    }

    private static string FormatLabel(ProjectExporter3 exporter)
    {
        return StringResolver.Resolve(539616275) + exporter.Name + StringResolver.Resolve(539598418);
    }
}
