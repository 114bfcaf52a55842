/// <summary>
/// Resettable and initializable holder that exposes a read-only value of type T.
/// </summary>
internal interface IValueProvider<T> : IResettable, IInitializable { T Value { get; } }
