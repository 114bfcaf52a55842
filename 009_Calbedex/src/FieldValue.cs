using System;

/// <summary>
/// Model for passing custom form metadata values.
/// </summary>
internal sealed class FieldValue
{
    private string stringValue;

    private DateTime? dateValue;

    private NamedValue listValue;

    private long metadataId;

    /// <summary>
    /// Gets or sets the meta data identifier.
    /// </summary>
    /// <value>
    /// The meta data identifier.
    /// </value>
    public long MetadataId
    {
        get
        {
            return this.metadataId;
        }

        set
        {
            this.metadataId = value;
        }
    }

    /// <summary>
    /// String value of the custom meta data form value. Can only be set when <see cref="DateValue"/> and <see cref="ListValue"/> are NULL.
    /// </summary>
    /// <exception cref="ArgumentException">Attempted setting StringValue when DateValue or ListValue is referenced.</exception>
    public string StringValue
    {
        get
        {
            return this.stringValue;
        }

        set
        {
            // Setting null is always allowed, which is how a caller clears one kind before
            // assigning another; for example, set DateValue to null before setting StringValue.
            if (((this.dateValue.HasValue || this.listValue != null) && value != null))
            {
                throw new ArgumentException($"Only one metadate value type should be provided. e.i: StringValue, DateValue or ListValue");
            }

            this.stringValue = value;
        }
    }

    /// <summary>
    /// Date value of the custom meta data form value. Can only be set when <see cref="StringValue"/> and <see cref="ListValue"/> are NULL.
    /// </summary>
    /// <exception cref="ArgumentException">Attempted setting DateValue when StringValue or ListValue is referenced.</exception>
    public DateTime? DateValue
    {
        get
        {
            return this.dateValue;
        }

        set
        {
            // The check covers only a value being assigned, so assigning null never throws even
            // when another kind is already set.
            if (((this.stringValue != null || this.listValue != null) && value.HasValue))
            {
                throw new ArgumentException($"Only one metadate value type should be provided. e.i: StringValue, DateValue or ListValue");
            }

            this.dateValue = value;
        }
    }

    /// <summary>
    /// List value of the custom meta data form value. Can only be set when <see cref="StringValue"/> and <see cref="DateValue"/> are NULL.
    /// </summary>
    /// <exception cref="ArgumentException">Attempted setting ListValue when StringValue or DateValue is referenced.</exception>
    public NamedValue ListValue
    {
        get
        {
            return this.listValue;
        }

        set
        {
            // At most one of the three backing fields is non-null at any time; this guard and the
            // two matching ones keep that rule.
            if (((this.dateValue.HasValue || this.stringValue != null) && value != null))
            {
                throw new ArgumentException($"Only one metadate value type should be provided. e.i: StringValue, DateValue or ListValue");
            }

            this.listValue = value;
        }
    }

    /// <summary>
    /// Returns the single value that is set, testing string, then date, then list; when none is set
    /// the result is an empty string.
    /// </summary>
    public string ToDisplayString()
    {
        if (this.stringValue != null)
        {
            return this.StringValue;
        }

        if (this.dateValue.HasValue)
        {
            // A date is shown as its raw tick count, not a formatted date; for example, midnight
            // on the first day of year 1 gives "0".
            return this.DateValue.Value.Ticks.ToString();
        }

        if (this.listValue != null)
        {
            return this.ListValue.Value.ToString();
        }

        return string.Empty;
    }
}
