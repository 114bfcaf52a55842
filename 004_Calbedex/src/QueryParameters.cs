/*
 * Holds optional query settings: tags, labels, a title, and three lists of string key-value pairs.
 * Each has a plain getter and setter and stays null until set.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

public sealed class QueryParameters
{
    private List<string>? _tags;
    private List<string>? _labels;
    private string? _title;
    private List<KeyValueStringString>? _headers;
    private List<KeyValueStringString>? _parameters;
    private List<KeyValueStringString>? _options;

    public List<string>? GetTags()
    {
        return _tags;
    }

    /// <summary>
    /// The caller's list reference is stored as is, not copied, so later edits to that list are
    /// visible through GetTags. The other list setters work the same way.
    /// </summary>
    public void SetTags(List<string>? tags)
    {
        _tags = tags;
    }

    public List<string>? GetLabels()
    {
        return _labels;
    }

    public void SetLabels(List<string>? labels)
    {
        _labels = labels;
    }

    public string? GetTitle()
    {
        return _title;
    }

    public void SetTitle(string? title)
    {
        _title = title;
    }

    public List<KeyValueStringString>? GetHeaders()
    {
        return _headers;
    }

    /// <summary>
    /// Headers, parameters and options all use the same pair type, and none of the setters here
    /// checks for duplicates or validates the values.
    /// </summary>
    public void SetHeaders(List<KeyValueStringString>? headers)
    {
        _headers = headers;
    }

    public List<KeyValueStringString>? GetParameters()
    {
        return _parameters;
    }

    public void SetParameters(List<KeyValueStringString>? parameters)
    {
        _parameters = parameters;
    }

    public List<KeyValueStringString>? GetOptions()
    {
        return _options;
    }

    public void SetOptions(List<KeyValueStringString>? options)
    {
        _options = options;
    }
}
