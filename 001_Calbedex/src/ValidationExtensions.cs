using FluentValidation;

internal static class ValidationExtensions
{
    /// <summary>
    /// Adds the property validation custom validator.
    /// For each property in a file (plugin message), it looks up the registered handler that matches the property definition,
    /// and validates the property with it.
    /// If a handler fails with a reason, the reason is logged, and it is returned using
    /// the normal FluentValidation mechanism.
    /// </summary>
    /// <param name="ruleBuilder"></param>
    /// <param name="coordinator"></param>
    public static IRuleBuilderOptionsConditions<T, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> AddPropertyValidation<T>(this IRuleBuilder<T, Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> ruleBuilder, UploadCoordinator coordinator)
    {
        // Adds one failure per failing property, so one file can report several reasons in a
        // single validation run.
        return ruleBuilder.Custom((file, context) =>
        {
            foreach (var prop in file.Properties)
            {
                // Takes the first handler whose property definition matches the property's master
                // ID, compared as long. Properties with no matching handler are skipped, not
                // failed.
                FileUploadHandler validator = coordinator.GetHandlers().FindFirst(handler => (long)handler.PropertyDefinition() == (long)prop.PropertyDefinitionMasterID);

                if (validator == null) continue;

                // Invoke the validator, and add a failure if it fails
                if (!validator.ValidateRequired(file, prop, out string reason))
                {
                    // Failure text joins the file Guid, the property name and the handler's
                    // reason; prop is null-checked here but was already dereferenced above.
                    context.AddFailure(file.NativeFileGuid + StringResolver.Resolve(539593378) + prop?.PropertyName + StringResolver.Resolve(539601613) + reason);

                    Logger.Error(StringResolver.Resolve(539568048) + file.NativeCadName + StringResolver.Resolve(539568016) + prop?.PropertyName + StringResolver.Resolve(539568121) + reason, null);
                }
            }
        });
    }
}
