/// <summary>
/// Deserialize takes object rather than string, so the input may come in other forms than the text
/// Serialize produces.
/// </summary>
internal interface IStringConverter<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}
