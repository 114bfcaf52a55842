/// <summary>
/// Typed result holder whose GetResult hides the untyped one and returns T.
/// </summary>
internal interface IValueResult<T> : IResultHolder, bbg
{
    new T GetResult();
}
