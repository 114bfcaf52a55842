using System;
using System.Collections.Generic;
using FluentValidation.Results;

/// <summary>
/// Thin wrapper that exposes a provider and its name.
/// </summary>
internal sealed class StoreAdapter
{
    private readonly IDataProvider _provider;

    public StoreAdapter(IDataProvider provider)
    {
        _provider = provider;
    }

    public IDataProvider GetProvider()
    {
        return _provider;
    }

    public string GetName()
    {
        return _provider.GetName();
    }

    /// <summary>
    /// The provider's rows that pass the row validator; each row that fails goes to
    /// <paramref name="failed"/> with its first failure.
    /// </summary>
    public List<ProjectInfo> GetRows(out List<Tuple<ValidationFailure, ProjectInfo>> failed)
    {
        failed = new List<Tuple<ValidationFailure, ProjectInfo>>();
        List<ProjectInfo> passed = new List<ProjectInfo>();
        ItemValidator validator = new ItemValidator();
        foreach (ProjectInfo row in _provider.GetItemsA() ?? new List<ProjectInfo>())
        {
            ValidationResult result = validator.Validate(row);
            if (result.IsValid)
            {
                passed.Add(row);
            }
            else
            {
                failed.Add(Tuple.Create(result.Errors[0], row));
            }
        }
        return passed;
    }

    public List<PluginConfig> GetRecords() => _provider.GetItemsC();

    public List<LinkedPluginData> GetSections() => _provider.GetItemsD();

    public List<ProjectDataRecord> GetWarnings() => _provider.GetProjectDataRecords();

    public List<ViewOptions2> GetMessages() => _provider.GetItemsE();

    public List<PluginData> GetNotes() => _provider.Get3DViews();

    /// <summary>
    /// Names of the model's parameters, each offered as a text property and as a discipline field.
    /// </summary>
    public List<string> GetTextPropertyNames() => _provider.GetNames();

    public List<string> GetDisciplineNames() => _provider.GetNames();

    /// <summary>
    /// A parameter's value on each element, by element unique id.
    /// </summary>
    public Dictionary<string, string> GetValues(string name) => _provider.GetParameterValues(name);

    public byte[] GetPreview(string fileGuid) => _provider.GetBytes(fileGuid);

    public string GetCategory(string fileGuid) => _provider.GetSingleValue(fileGuid);
}
