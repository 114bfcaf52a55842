/// <summary>
/// View state: a title, a nullable selected id, a reset, a scale setter and a read-only check.
/// </summary>
internal interface IViewContext
{
    string GetTitle();
    EntityId? GetSelectedId();
    void ResetView();
    void SetScale(double scale);
    bool IsReadOnly();
}
