/// <summary>
/// Converts a T to a string and builds a T from an arbitrary object.
/// </summary>
internal interface IValueConverter<T> {
	string ConvertToString(T value);
	T ConvertFromObject(object value);
}
