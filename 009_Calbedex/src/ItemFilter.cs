/// <summary>
/// Validates BoxPropertyFilter; its private check returns StoreProvider.ihl() and ignores the
/// filter.
/// </summary>
internal sealed class ItemFilter : ValidatorBase<BoxPropertyFilter>
{
    private bool IsStoreReady(BoxPropertyFilter filter)
    {
        return StoreProvider.ihl();
    }
}
