/// <summary>
/// Supplies a value of type T0 that can also be validated and reset.
/// </summary>
internal interface IValueSource<T0> : IValidatable, IResettable
{
    T0 GetValue();
}
