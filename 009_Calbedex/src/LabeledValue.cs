/// <summary>
/// Pairs a FloatVector3 key with an optional object value, null by default, and formats both
/// through a StringTable pattern.
/// </summary>
internal struct LabeledValue
{
    public FloatVector3 Key;

    public object Value;

    public LabeledValue(FloatVector3 key, object value = null)
    {
        Key = key;
        Value = value;
    }

    public override string ToString()
    {
        return string.Format(StringTable.kjf(1874134587), Key, Value);
    }
}
