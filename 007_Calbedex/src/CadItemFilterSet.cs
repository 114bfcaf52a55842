internal sealed class CadItemFilterSet : ValidatorBase<CadItem>
{
    private static bool IsEmpty(CadItem item)
    {
        // An item counts as empty only when Owner is null and PolygonCount is zero together.
        return item.Owner == null && item.PolygonCount == 0;
    }

    private static string BuildLabel(CadItem item)
    {
        return ResourceStringLoader.LookupString(1372580545) + item.FileExternalId + ResourceStringLoader.LookupString(1372580532);
    }
}
