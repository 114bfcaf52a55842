/*
 * Event data for a configuration change, carrying the key, the new value and its source as strings
 * behind get/set accessor pairs.
 */
using System;

public sealed class ConfigChangedEventArgs : EventArgs
{
    private string _key;
    private string _value;
    private string _source;

    /// <summary>
    /// Each argument is stored through its setter as given, with no null or empty checks.
    /// </summary>
    public ConfigChangedEventArgs(string key, string value, string source)
    {
        SetKey(key);
        SetValue(value);
        SetSource(source);
    }
    public string GetKey()
    {
        return _key;
    }
    public void SetKey(string key)
    {
        _key = key;
    }
    public string GetValue()
    {
        return _value;
    }
    public void SetValue(string value)
    {
        _value = value;
    }
    public string GetSource()
    {
        return _source;
    }
    public void SetSource(string source)
    {
        _source = source;
    }
}
