#pragma warning disable
#nullable disable

internal interface IStringConverter<T0> {
    string ToText(T0 p0);
    T0 FromObject(object p0);
}
