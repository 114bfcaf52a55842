/// <summary>
/// Converts between MetadataValue and ItemMetadata in both directions by copying date, id and title
/// field by field and the property list through KeyValueExtensions. A null input gives null.
/// </summary>
internal static class RecordMapper
{
    internal static IDisplayInfo ToRecord(this MetadataValue to)
    {
        if (to == null)
            return null;

        ItemMetadata record = new ItemMetadata();
        record.SetModifiedDate(to.DateValue);
        record.SetProperties(KeyValueExtensions.ToKeyValueModel(to.ListValue));
        record.SetItemId(to.MetadataId);
        record.SetTitle(to.StringValue);
        return record;
    }

    internal static MetadataValue ToValue(this ItemMetadata to)
    {
        if (to == null)
            return null;

        MetadataValue value = new MetadataValue();
        value.DateValue = to.GetModifiedDate();
        value.ListValue = KeyValueExtensions.ToKeyValueEntry(to.GetProperties());
        value.MetadataId = to.GetItemId();
        value.StringValue = to.GetTitle();
        return value;
    }
}
