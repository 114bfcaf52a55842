/// <summary>
/// A sequence of T that carries a model and is enumerated through an IValueProvider instead of an
/// IEnumerator.
/// </summary>
internal interface IItemSequence<T> : IHasModel {
    IValueProvider<T> GetEnumerator();
}
