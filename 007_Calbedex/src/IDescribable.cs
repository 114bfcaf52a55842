/// <summary>
/// Label accessor pair written as methods: Label reads the label and SetLabel replaces it.
/// </summary>
internal interface IDescribable { string Label(); void SetLabel(string label); }
