/*
 * Adds two FluentValidation rule extensions for box data. One rejects a CAD_BoxProperty that
 * carries any value; the other requires a CAD_BoxFile to have a name, a version and, in most
 * cases, non-zero IDs. Both are built with Custom, so each check adds its own failure to the
 * context, and one object can produce several failures. A null object produces no failure in
 * either rule.
 */
using Calbedex.Plugins.Core.RPC;
using FluentValidation;
using System;

internal static class BoxValidationExtensions
{
    /// <summary>
    /// Ensure there is no object assigned to a CAD_BoxProperty
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, CAD_BoxProperty> ValidateBoxProperty
        <T>(this IRuleBuilder<T, CAD_BoxProperty> ruleBuilder)
    {
        return ruleBuilder.Custom
                 ((value, context) =>
                 {
                     // A null property counts as having nothing assigned and passes.
                     if (value == null) return;
                     // The checks do not stop at the first hit: a property with TextValue "x" and
                     // a DateTimeValue set gets two failures.
                     if (!string.IsNullOrEmpty(value.TextValue))
                         context.AddFailure
                         (
                           "PlayBox.PlayProperty: '" + value.PropertyName +
                            "' NOT null Value is assigned!"
                         );
                     // A dropdown object whose Value, SelectedKey and SelectedEntry are all empty
                     // passes; only a filled part fails.
                     if (value.DropdownValue != null)
                     {
                         if (!string.IsNullOrEmpty(value.DropdownValue.Value))
                             context.AddFailure
                             (
                               "PlayBox.PlayProperty: '" + value.PropertyName +
                               "' NOT null Value is assigned!"
                             );
                         if (!string.IsNullOrEmpty(value.DropdownValue.SelectedKey))
                             context.AddFailure(
                                 "PlayBox.PlayProperty: '" + value.PropertyName
                                 + "' NOT null SelectedKey is assigned!");
                         if (value.DropdownValue.SelectedEntry != null)
                             context.AddFailure(
                                 "PlayBox.PlayProperty: '" + value.PropertyName +
                                 "'  NOT null SelectedEntry is assigned!");
                     }
                    
                     if (value.DateTimeValue != null)
                         context.AddFailure(
                             "PlayBox.PlayProperty: '" +
                             value.PropertyName + "' NOT Null, " +
                             "DateTime is assigned!");
                 });
    }

    /// <summary>
    /// Validation of a box file to make sure its entries are filled out
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, CAD_BoxFile> ValidateBoxFile
    <T>(this IRuleBuilder<T, CAD_BoxFile> ruleBuilder)
    {
        return ruleBuilder.Custom
                 ((value, context) =>
                 {
                     if (value == null) return;
                     if (string.IsNullOrEmpty(value.Name))
                         context.AddFailure("Olio.Play.MustContainRightFields Name must be filled out!");
                     // An empty Version fails here and also skips the ID checks below, because
                     // that block needs a non-empty Version.
                     if (string.IsNullOrEmpty(value.Version))
                         context.AddFailure(value.Name + "  Olio.Play.MustContainRightFields Revision MajorMinor is missing!");
                     // "NO_VALUE" exempts the file from the ID checks: Version "NO_VALUE" with
                     // FolderID 0 adds no failure, while Version "1.0" with FolderID 0 does.
                     if (!string.IsNullOrEmpty(value.Version) && value.Version !=
                         "NO_VALUE")
                     {
                         // A zero ID is treated the same as a missing one.
                         if (value.FolderID == null || value.FolderID == 0)
                             context.AddFailure(value.Name + " Olio.Play.MustContainRightFields Folder ID is missing!");
                         if (value.MasterID == null || value.MasterID == 0)
                             context.AddFailure(value.Name + " Olio.Play.MustContainRightFields Master ID is missing!");
                         if (value.AreaFileID == null || value.AreaFileID == 0)
                             context.AddFailure(value.Name + " Olio.Play.MustContainRightFields Area File ID is missing!");
                     }
                 });
    }
}
