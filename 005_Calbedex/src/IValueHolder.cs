/// <summary>
/// Holds one untyped value behind a getter and setter; callers must cast it.
/// </summary>
internal interface IValueHolder
{
    object GetValue();
    void SetValue(object value);
}
