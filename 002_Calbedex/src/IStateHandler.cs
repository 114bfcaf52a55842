#pragma warning disable
#nullable disable

/// <summary>
/// The type parameter refers back to the handler itself. This lets Create and Hydrate on
/// StateHandlerBase build and fill concrete handlers without casts.
/// </summary>
internal interface IStateHandler<T0> where T0 : class, IStateHandler<T0>, new() {
    void Save(StateHandlerBase handler);
    void Restore(StateHandlerBase handler);
}
