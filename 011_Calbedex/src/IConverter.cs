/// <summary>
/// Converts T to a string and back, accepting any object as input when converting back.
/// </summary>
internal interface IConverter<T>
{
    string Serialize(T value);

    T Deserialize(object value);
}
