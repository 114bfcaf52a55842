/// <summary>
/// Converts T to a string, and back into T from an untyped object value.
/// </summary>
internal interface ISerializer<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}
