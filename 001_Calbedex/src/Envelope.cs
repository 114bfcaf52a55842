/*
 * A message container holding mapping records, a raw byte payload, a source, two optional integers
 * and text fields. The sequence number is the only value kept behind get/set methods; all other
 * values are public fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

internal sealed class Envelope
{
    private int _sequence;
    public List<MappingEntry> Records;
    public byte[] Payload;
    public string Source;

    /// <summary>
    /// Nullable, so a missing value can be told apart from 0.
    /// </summary>
    [DataMember(IsRequired = false)]
    public int? Priority;

    public int? Timeout;
    public string Caption;

    [DataMember(IsRequired = false)]
    public string Description;

    public int GetSequence()
    {
        return _sequence;
    }

    public void SetSequence(int value)
    {
        _sequence = value;
    }
}
