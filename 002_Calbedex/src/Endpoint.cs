#pragma warning disable
#nullable disable

internal sealed class Endpoint {
    public string Address;
    public string Label;
}
