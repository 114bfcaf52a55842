/// <summary>
/// Mutable container for one export range: index bounds, step, offset, label, and an item metadata
/// list that stays null until SetItems is called.
/// </summary>
public sealed class ExportRange
{
    public long FirstIndex { get; set; }

    public long LastIndex { get; set; }

    public long StepSize { get; set; }

    public long Offset { get; set; }

    public string Label { get; set; }

    public System.Collections.Generic.List<ItemMetadata> GetItems() => this.items;

    public void SetItems(System.Collections.Generic.List<ItemMetadata> value) => this.items = value;

    private System.Collections.Generic.List<ItemMetadata> items;
}
