/*
 * Holds two string-to-string dictionaries by reference behind getters and setters. Either one is
 * null until it is set.
 */
using System.Collections.Generic;

internal sealed class DictionaryHolder {
    private Dictionary<string, string> primary;
    private Dictionary<string, string> secondary;

    public Dictionary<string, string> GetPrimary() {
        return primary;
    }

    public void SetPrimary(Dictionary<string, string> value) {
        primary = value;
    }

    public Dictionary<string, string> GetSecondary() {
        return secondary;
    }

    public void SetSecondary(Dictionary<string, string> value) {
        secondary = value;
    }
}
