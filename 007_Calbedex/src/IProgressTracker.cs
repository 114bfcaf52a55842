/// <summary>
/// Progress reporting with reset, progress values, a cancel check, the product name and an optional
/// selected profile.
/// </summary>
internal interface IProgressTracker {
    string GetProductName();
    System.Nullable<EntityId> GetSelectedProfile();
    void Reset();
    void RaiseProgress(double progress);
    bool IsCancelled();
}
