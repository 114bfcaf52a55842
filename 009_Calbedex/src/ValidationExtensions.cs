/*
 * Adds two FluentValidation rule-builder extensions that run custom checks on filter and
 * property-value objects and report each problem as a separate failure. Both let null values pass,
 * leaving presence to other rules, and neither stops after the first failure, so one object can
 * produce several messages.
 */
using FluentValidation;
using System.Linq.Expressions;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// Extension methods for use with FluentValidation's rule builders
/// </summary>
internal static class ValidationExtensions
{
    /// <summary>
    /// Defines whether a filter item is a valid reference for entry.
    /// </summary>
    /// <typeparam name="T">Dummy type param that is ignored</typeparam>
    /// <param name="rule">The rule to extend</param>
    /// <returns></returns>
    public static IRuleBuilderOptionsConditions<T, BoxPropertyFilter> ValidateItemRule<T>(this IRuleBuilder<T, BoxPropertyFilter> rule)
    {
        return rule.Custom((schema, context) =>
        {
            // A null filter passes silently; chain NotNull separately if it must be present.
            if (schema == null)
            {
                return;
            }

            // A missing title does not stop the later checks, so their messages then begin with an
            // empty title, e.g. " url is required.".
            if (string.IsNullOrEmpty(schema.Title))
            {
                context.AddFailure("Schema type name is required");
            }
            // The value from GetNotes is reported as the URL; when it is empty only this failure
            // is added, because the next condition then skips the version checks.
            if (string.IsNullOrEmpty(schema.GetNotes()))
            {
                context.AddFailure(schema.Title + " url is required.");
            } 
            // Version, revision and patch are required only when GetNotes returns a non-empty
            // value other than ExportPropertyModel.LOCALURL; a value equal to LOCALURL passes with
            // all three unset.
            if (!string.IsNullOrEmpty(schema.GetNotes()) && schema.GetNotes() != ExportPropertyModel.LOCALURL)
            {
                // Null and 0 both count as missing, so a stored 0 fails the same as no value.
                if (!schema.ReviewDate.HasValue || schema.ReviewDate == 0)
                {
                    context.AddFailure(schema.Title + " version is required.");
                }
                if (!schema.GetUserSiteId().HasValue || schema.GetUserSiteId() == 0)
                {
                    context.AddFailure(schema.Title + " revision is required.");
                }
                if (!schema.GetEndDate().HasValue || schema.GetEndDate() == 0)
                {
                    context.AddFailure(schema.Title + " patch is required.");
                }
            }
        });
    }

    /// <summary>
    /// Defines whether a property value has no output columns set.
    /// </summary>
    /// <typeparam name="T">Dummy type param that is ignored</typeparam>
    /// <param name="rule">The rule to extend</param>
    /// <returns></returns>
    public static IRuleBuilderOptionsConditions<T, BoxPropertyValue> ValidateBigRule<T>(this IRuleBuilder<T, BoxPropertyValue> rule)
    {
        return rule.Custom((prop, context) =>
        {
            if (prop == null)
            {
                return;
            }

            // Each output setting found adds its own failure, so a value with text, a dropdown
            // value and a date reports three messages.
            if (!string.IsNullOrEmpty(prop.GetTextValue()))
            {
                context.AddFailure("Property '" + prop.GetPropertyName() + "' has an output column for an IFC Entity");
            }
            // Dropdown fields are checked only when a dropdown object exists; a null dropdown
            // counts as having no output.
            if (prop.GetDropdown() != null)
            {
                if (!string.IsNullOrEmpty(prop.GetDropdown().Value))
                {
                    context.AddFailure("Property '" + prop.GetPropertyName() + "' has an output column for the a Shared Parameter Property");
                }
                if (!string.IsNullOrEmpty(prop.GetDropdown().SelectedKey))
                {
                    context.AddFailure("Property '" + prop.GetPropertyName() + "' has an output column for the a Shared Parameter Key");
                }
                if (prop.GetDropdown().SelectedEntry != null)
                {
                    context.AddFailure("Property '" + prop.GetPropertyName() + "' has an output column for the a Shared Parameter Entry");
                }
            }
            if (prop.GetDateValue().HasValue)
            {
                context.AddFailure("Property '" + prop.GetPropertyName() + "' has an output column for a Built In Parameter");
            } 
        }); 
    }
}
