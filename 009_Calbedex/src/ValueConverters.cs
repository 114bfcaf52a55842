/// <summary>
/// Converts between FieldValue and MetadataEntry in both directions, with null mapping to null. The
/// date, list, id and string fields are copied one by one, and lists pass through
/// KeyValuePairConverter.
/// </summary>
internal static class ValueConverters
{
    internal static IFileInfo ToWireValue(this FieldValue value)
    {
        if (value == null)
        {
            return null;
        }
        var entry = new MetadataEntry();
        entry.SetTimestamp(value.DateValue);
        // The list goes through KeyValuePairConverter in both directions.
        entry.SetKeyValue(KeyValuePairConverter.ToKeyValueStringModel(value.ListValue));
        entry.SetNumericId(value.MetadataId);
        entry.SetLabel(value.StringValue);
        return entry;
    }

    internal static FieldValue FromWireValue(this MetadataEntry value)
    {
        if (value == null)
        {
            return null;
        }
        var field = new FieldValue();
        field.DateValue = value.GetTimestamp();
        field.ListValue = KeyValuePairConverter.ToPairModel(value.GetKeyValue2());
        field.MetadataId = value.GetNumericId();
        field.StringValue = value.GetLabel();
        return field;
    }
}
