internal sealed class CadItemFilterSet : ValidatorBase<CadItem>
{
    private static bool IsEmpty(CadItem item)
    {
        // An item counts as empty only when val is null and vai is zero together.
        return item.val == null && item.vai == 0;
    }

    private static string BuildLabel(CadItem item)
    {
        return ResourceStringLoader.LookupString(1372580545) + item.vad + ResourceStringLoader.LookupString(1372580532);
    }
}
