/*
 * Validates RoomLevelMappingCommand by registering ModelValidator as an inheritance validator in
 * the constructor; FormatDescription wraps the command name between two resolved strings.
 */
using FluentValidation;

#region Namespaces

using imtmp = System.Reflection; //grab the original and give it an alias
#endregion

internal sealed class ValidatorRules : ValidatorBase<RoomLevelMappingCommand>
{
    #region Constructors

    public ValidatorRules()
    {
        SetInheritanceValidator(v =>
        {
            v.Add(new ModelValidator());
        });
    }

    #endregion Constructors

    private static string FormatDescription(RoomLevelMappingCommand command)
    {
        return StringResolver.Resolve(539616275) + command.Name + StringResolver.Resolve(539598418);
    }
}
