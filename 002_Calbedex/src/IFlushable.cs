#pragma warning disable
#nullable disable

internal interface IFlushable {
    void Flush();
}
