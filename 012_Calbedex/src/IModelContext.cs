/// <summary>
/// Path provider that also reports model info, category, load state and model size.
/// </summary>
internal interface IModelContext : IPathProvider
{
    ModelInfo GetModelInfo();
    Category GetCategory();
    bool IsLoaded();
    long GetModelSize();
}
