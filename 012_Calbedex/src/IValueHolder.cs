/// <summary>
/// Gets and sets one untyped object value.
/// </summary>
internal interface IValueHolder
{
    object GetValue();
    void SetValue(object value);
}
