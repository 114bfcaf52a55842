/// <summary>
/// Builds a BuildResult from a context and a list of build items.
/// </summary>
internal interface IBuildHandler
{
    BuildResult Build(BuildContext context, List<BuildItem> items);
}
