#nullable enable

internal sealed class ComponentConfigurator : IColumnMapper
{
    /// <summary>
    /// The button provider is added only when the coordinator allows it; the other two columns are
    /// always added, after it, so their order shifts by one when it is absent.
    /// </summary>
    public void ApplyColumns(IColumnConfigurer configurer, UploadCoordinator coordinator, System.Collections.Generic.List<FileUploadHandler> handlers)
    {
        if (CustomButtonProvider.IsAccessible(coordinator))
        {
            configurer.__nac667c69a56adea087974e84(new CustomButtonProvider());
        }

        configurer.__nac667c69a56adea087974e84(new afs());

        configurer.__nac667c69a56adea087974e84(new CustomButtonProvider2());

        configurer.SetVisible(true);
    }
}
