/// <summary>
/// Holds one mutable label string, read through Label and replaced through SetLabel.
/// </summary>
internal sealed class LabelItem : IDescribable
{
    private string label;
    public string Label() => label;
    public void SetLabel(string e) => label = e;
}
