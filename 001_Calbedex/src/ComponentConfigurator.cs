/*
 * Adds up to three buttons to the column configurer, the first only when the coordinator passes
 * the access check, then makes the configurer visible.
 */
#nullable enable

internal sealed class ComponentConfigurator : IColumnMapper
{
    public void ApplyColumns(IColumnConfigurer configurer, UploadCoordinator coordinator, System.Collections.Generic.List<FileUploadHandler> handlers)
    {
        if (CustomButtonProvider.IsAccessible(coordinator))
        {
            configurer.AddButton(new CustomButtonProvider());
        }

        configurer.AddButton(new afs());

        configurer.AddButton(new CustomButtonProvider2());

        configurer.SetVisible(true);
    }
}
