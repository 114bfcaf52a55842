#pragma warning disable
#nullable disable

internal interface IUntypedStateHandler {
    object GetState();
    void SetState(object value);
}
