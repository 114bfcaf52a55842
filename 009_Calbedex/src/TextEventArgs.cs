using System;

/// <summary>
/// Event arguments that carry a key, a label and a text, all held as given, including null.
/// </summary>
public sealed class TextEventArgs : EventArgs
{
    private string _key;
    private string _label;
    private string _text;

    public TextEventArgs(string key, string label, string text)
    {
        SetKey(key);
        SetLabel(label);
        SetText(text);
    }

    public string GetKey()
    {
        return _key;
    }

    public void SetKey(string key)
    {
        _key = key;
    }

    public string GetLabel()
    {
        return _label;
    }

    public void SetLabel(string label)
    {
        _label = label;
    }

    public string GetText()
    {
        return _text;
    }

    public void SetText(string text)
    {
        _text = text;
    }
}
