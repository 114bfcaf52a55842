/*
 * Adds a FluentValidation rule that checks each property of a file against the custom property
 * whose master id matches. It records a validation failure and logs an error for each value that
 * is rejected.
 */
using FluentValidation;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class UploadRuleExtensions
{
    public static IRuleBuilderOptionsConditions<T, PluginWeb_File> ValidateProperties<T>(this IRuleBuilder<T, PluginWeb_File> ruleBuilder, UploadPluginBase validator)
    {
        return ruleBuilder.Custom((file, validation) =>
        {
            foreach (var prop in file.Properties)
            {
                // Properties that have no matching custom property are skipped without a failure.
                var targetValidator = validator.UploadModel().FindCustomProperty(o => o.GetMasterId() == prop.PropertyDefinitionMasterID);
                if (targetValidator != null)
                {
                    if (!targetValidator.TryValidateValue(file, prop, out var invalidReason))
                    {
                        // The failure text joins the file guid, property master id, property name
                        // and reason with colons.
                        validation.AddFailure($"{file.NativeFileGuid}:{prop?.PropertyDefinitionMasterID}:{prop?.PropertyName}:{invalidReason}");
                        FileLogger.Error($"File {file.NativeCadName} property {prop?.PropertyName} is not valid due to the " + invalidReason, null);
                    }
                }
            }
        });
    }
}
