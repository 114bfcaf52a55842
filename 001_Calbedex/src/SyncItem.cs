/*
 * Mutable record of a package's name, processing status, label and count. Name and status are
 * properties, while label and count use get/set methods that do no checks.
 */
using App.Assets.Columns;

public sealed class SyncItem
{
    private string _name;
    private PackageProcessingStatus _status;
    private string _label;
    private int _count;

    public string Name { get => _name; set => _name = value; }
    public PackageProcessingStatus Status { get => _status; set => _status = value; }

    public string GetLabel()
    {
        return _label;
    }

    public void SetLabel(string label)
    {
        _label = label;
    }

    public int GetCount()
    {
        return _count;
    }

    public void SetCount(int count)
    {
        _count = count;
    }
}
