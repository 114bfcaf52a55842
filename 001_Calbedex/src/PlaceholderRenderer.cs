internal sealed partial class PlaceholderRenderer : IExportService
{
    public PlaceholderRenderer(XmlValueValidator validator)
    {
        this.validator = validator;
    }

    /// <summary>
    /// Validator given at construction; readonly, so fixed for the renderer's lifetime.
    /// </summary>
    private readonly XmlValueValidator validator;
}
