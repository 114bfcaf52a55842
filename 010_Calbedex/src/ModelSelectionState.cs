/*
 * Holds selection state: an optional index, a label, a tag list, a group name and a comment, each
 * with a plain getter and setter. When a model match is applied, the label and index are filled
 * from the first source item whose kind is Model.
 */
#region Namespaces

using System.Collections.Generic;

#endregion

internal sealed class ModelSelectionState : ModelStateBase
{
    private int? _optionalIndex;
    private string _labelText;
    private List<string> _itemTags;
    private string _groupName;
    private string _comment;

    public int? GetOptionalIndex()
    {
        return _optionalIndex;
    }

    public void SetOptionalIndex(int? e)
    {
        _optionalIndex = e;
    }

    public string GetLabelText()
    {
        return _labelText;
    }

    public void SetLabelText(string e)
    {
        _labelText = e;
    }

    public List<string> GetItemTags()
    {
        return _itemTags;
    }

    public void SetItemTags(List<string> e)
    {
        _itemTags = e;
    }

    public string GetGroupName()
    {
        return _groupName;
    }

    public void SetGroupName(string e)
    {
        _groupName = e;
    }

    public string GetComment()
    {
        return _comment;
    }

    public void SetComment(string e)
    {
        _comment = e;
    }

    protected override void ApplyFirstModelMatch(
        ModelContext context,
        IPluginController controller,
        ModelOptions options,
        ModelSettings settings,
        ISyncOptions syncOptions)
    {
        // Find yields the first item whose kind is Model; when none matches, model is null and the
        // label and index keep their current values.
        var model = ModelItemSource.uwt.Find(item => item.uzz == DrawingKind.Model);

        if (model != null)
        {
            // The label text receives the model's file GUID string, and the optional index
            // receives its sort order.
            SetLabelText(model.GetFileGuid());
            SetOptionalIndex(model.GetSortOrder());
        }
    }
}
