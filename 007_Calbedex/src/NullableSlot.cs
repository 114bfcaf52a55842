using System;

/// <summary>
/// Holds an optional entity id and a timestamp.
/// </summary>
public sealed class NullableSlot
{
    /// <summary>
    /// Null means no entity id is set; the timestamp is stored separately and is not cleared with
    /// it.
    /// </summary>
    private EntityId? value;

    private DateTime? timestamp;

    public EntityId? GetValue() => value;
    public void SetValue(EntityId? value) => this.value = value;
    public DateTime? GetTimestamp() => timestamp;
    public void SetTimestamp(DateTime? value) => timestamp = value;
}
