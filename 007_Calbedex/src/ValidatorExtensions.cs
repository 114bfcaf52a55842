/*
 * Adds a FluentValidation rule that checks each property of an uploaded file against the
 * definition matched by its master ID in the controller's session. Properties with no match are
 * skipped; each failing property adds one failure to the context and logs one error, and the loop
 * continues, so a file can collect several failures.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;

internal static class ValidatorExtensions
{
    public static IRuleBuilderOptionsConditions<T, PluginWeb_File> WithFileRule<T>(
        this IRuleBuilder<T, PluginWeb_File> ruleBuilder,
        UploadControllerBase controller)
    {
        return ruleBuilder.Custom((file, context) =>
        {
            foreach (var property in file.Properties)
            {
                // The session is fetched again for each property, and the handler is chosen by
                // comparing its definition ID with the property's master ID.
                var handler = controller.GetSession2()
                    .qhg(definition => definition.GetDefinitionId() == property.PropertyDefinitionMasterID);
                if (handler == null)
                {
                    continue;
                }

                string error;
                // The handler's error text is put both into the failure message, together with the
                // file GUID and property details, and into the log entry.
                if (!handler.ValidateValue(file, property, out error))
                {
                    context.AddFailure(string.Format(ResourceStringLoader.LookupString(1372581551),
                        file.NativeFileGuid, property?.PropertyDefinitionMasterID, property?.PropertyName, error));
                    Logger.LogError(ResourceStringLoader.LookupString(1372581504) + file.NativeCadName
                        + ResourceStringLoader.LookupString(1372581472) + property?.PropertyName
                        + ResourceStringLoader.LookupString(1372581465) + error, null);
                }
            }
        });
    }
}
