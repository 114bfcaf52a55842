/*
 * Holds two string-to-string dictionaries by reference. Each getter returns exactly the instance
 * last passed to its setter, so changes made through either side are shared, and both are null
 * until set.
 */
using System.Collections.Generic;

internal sealed class DictionaryHolder
{
    private Dictionary<string, string> primaryValues;

    private Dictionary<string, string> secondaryValues;

    public Dictionary<string, string> GetPrimaryValues()
    {
        return primaryValues;
    }

    public void SetPrimaryValues(Dictionary<string, string> values)
    {
        primaryValues = values;
    }

    public Dictionary<string, string> GetSecondaryValues()
    {
        return secondaryValues;
    }

    public void SetSecondaryValues(Dictionary<string, string> values)
    {
        secondaryValues = values;
    }
}
