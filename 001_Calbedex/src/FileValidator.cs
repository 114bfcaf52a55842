/*
 * Registers RoomStore as the rule set for ProjectExporter3 items, and describes an item by placing
 * its Name between two resolved strings.
 */
using FluentValidation.Validators;

internal sealed class FileValidator : ValidatorBase<ProjectExporter3>
{
    internal static void ConfigureRules(PolymorphicValidator<ProjectExporter3, ProjectExporter3> validator)
    {
        validator.Add<ProjectExporter3>(new RoomStore());
    }

    internal static string DescribeItem(ProjectExporter3 item)
    {
        return StringResolver.Resolve(539616428) + item.Name + StringResolver.Resolve(539598418);
    }
}
