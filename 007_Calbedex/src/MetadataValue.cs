/*
 * Holds one metadata value, which is either text, a date or a list entry but never more than one
 * at once, together with an id. Each setter accepts null to clear its slot but throws
 * ArgumentException while another slot is filled, so switching kinds means clearing the current
 * one first.
 */
using Newtonsoft.Json;
using System;

internal sealed class MetadataValue
{
    private string _stringValue;
    private DateTime? _dateValue;
    private KeyValueEntry _listValue;
    private long _id;
    public long MetadataId
    {
        get { return this._id; }
        set { this._id = value; }
    }
    public string StringValue
    {
        get { return this._stringValue; }
        set
        {
            if ((!this._dateValue.HasValue && this._listValue == null) || value == null)
            {
                this._stringValue = value;
                return;
            }
            throw new ArgumentException(ResourceStringLoader.LookupString(1372517918));
        }
    }
    public DateTime? DateValue
    {
        get { return this._dateValue; }
        set
        {
            if ((this._stringValue == null && this._listValue == null) || !value.HasValue)
            {
                this._dateValue = value;
                return;
            }
            throw new ArgumentException(ResourceStringLoader.LookupString(1372517918));
        }
    }
    public KeyValueEntry ListValue
    {
        get { return this._listValue; }
        set
        {
            if ((!this._dateValue.HasValue && this._stringValue == null) || value == null)
            {
                this._listValue = value;
                return;
            }
            throw new ArgumentException(ResourceStringLoader.LookupString(1372517918));
        }
    }
    public string ToDisplayString()
    {
        // Slots are checked in the order text, date, list; with none set, the result is an empty
        // string.
        if (this._stringValue != null)
        {
            return this.StringValue;
        }
        if (this._dateValue.HasValue)
        {
            // Dates are shown as their tick count, not as a formatted date.
            return this.DateValue.Value.Ticks.ToString();
        }
        if (this._listValue != null)
        {
            return this.ListValue.Value.ToString();
        }
        return string.Empty;
    }
}
