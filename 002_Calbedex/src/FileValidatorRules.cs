/*
 * Holds two helpers for SheetExportItem2 validation: one registers a SheetExportItemValidator on a
 * polymorphic validator, and the other builds an invalid-file message from the item's path.
 */
using FluentValidation.Validators;

/// <summary>
/// Validation rules for sheet export items.
/// </summary>
internal sealed class FileValidatorRules : ValidatorBase<SheetExportItem2>
{
    private static void AddDefaultValidator(PolymorphicValidator<SheetExportItem2, SheetExportItem2> validator)
    {
        validator.Add<SheetExportItem2>(new SheetExportItemValidator());
    }

    private static string BuildMessage(SheetExportItem2 item)
    {
        return "The file " + item.Path + " is not valid.";
    }
}
