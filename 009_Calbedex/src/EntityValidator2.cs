/// <summary>
/// Validator for PluginUploadContext that declares no rules and only inherits ValidatorBase
/// behaviour.
/// </summary>
sealed class EntityValidator2 : ValidatorBase<PluginUploadContext>
{
}
