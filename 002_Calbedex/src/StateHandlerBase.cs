#pragma warning disable
#nullable disable

internal abstract class StateHandlerBase {
    /// <summary>
    /// The type parameter binds a typed handler type to an untyped handler for later Create and
    /// Hydrate calls.
    /// </summary>
    public abstract void Register < T > (IUntypedStateHandler handler) where T : class, IStateHandler<T>, new();
    public abstract T Create < T > () where T : class, IStateHandler<T>, new();
    /// <summary>
    /// Takes the target by ref, so the method can fill the given instance or replace it.
    /// </summary>
    public abstract void Hydrate < T > (ref T instance) where T : class, IStateHandler<T>, new();
}
