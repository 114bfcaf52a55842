/*
 * Builds BoxPropertyDropdown objects from lists of strings, Plugin_AbstractData items, ayu objects
 * and byz objects. Each builder turns every element into an entry through pp.CreateDropdownEntry,
 * supplying a key, display text and stored value. It passes the finished list to
 * px.PopulateEntries, then keeps any SelectedEntry already set or falls back to the first entry.
 * AddEntry appends a single entry to an existing dropdown, and FormatLabel builds the
 * name-plus-metres labels used by the byz builder.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;

internal static class DropdownExtensions
{
    /// <summary>
    /// Uses the caller's key, text, description and value as given, and leaves SelectedEntry
    /// untouched.
    /// </summary>
    public static void AddEntry(this BoxPropertyDropdown dropdown, string key, string text, string description, string value)
    {
        dropdown.Entries.Add(pp.CreateDropdownEntry(key, text, description, value, 0, null));
    }

    /// <summary>
    /// The key is the string's hash code and the text and value are the string itself, so equal
    /// strings get equal keys; a null list or null element throws NullReferenceException.
    /// </summary>
    public static BoxPropertyDropdown CreateDropdown(List<string> values)
    {
        string b = default(string);

        List<BoxPropertyDropdownEntry> s = new List<BoxPropertyDropdownEntry>();

        foreach (string p in values)
        {
            b = p;

            s.Add(pp.CreateDropdownEntry(b.GetHashCode().ToString(), b, null, b, 0, null));
        }


        var f = new BoxPropertyDropdown();
        px.PopulateEntries(f, s);
        // A selection present after PopulateEntries is kept; otherwise the first entry is chosen,
        // which is null for an empty list.
        f.SelectedEntry = f.SelectedEntry ?? s.FirstOrDefault();

        return f;
    }

    public static BoxPropertyDropdown CreateDropdown<T>(List<T> values)
        where T : Plugin_AbstractData
    {
        T b = default(T);

        List<BoxPropertyDropdownEntry> s = new List<BoxPropertyDropdownEntry>();
        // Only this overload tolerates a null list, returning an empty dropdown with no selection.
        if(values != null)
        {
            foreach (T p in values)
            {
                b = p;

                // The text shown is Name, while the stored value is Guid.
                s.Add(pp.CreateDropdownEntry(b.GetHashCode().ToString(), b.Name, null, b.Guid, 0, null));
            }
        }
        

        var f = new BoxPropertyDropdown();
        px.PopulateEntries(f, s);
        f.SelectedEntry = f.SelectedEntry ?? s.FirstOrDefault();

        return f;
    }

    public static BoxPropertyDropdown CreateDropdownFromObjects(List<ayu> values)
    {
        ayu b = default(ayu);

        List<BoxPropertyDropdownEntry> s = new List<BoxPropertyDropdownEntry>();
        foreach (ayu p in values)
        {
            b = p;

            // The text shown is Name, while the stored value is GetTitle(); a null list throws.
            s.Add(pp.CreateDropdownEntry(b.GetHashCode().ToString(), b.Name, null, b.GetTitle(), 0, null));
        }

        var f = new BoxPropertyDropdown();
        px.PopulateEntries(f, s);
        f.SelectedEntry = f.SelectedEntry ?? s.FirstOrDefault();

        return f;
    }

    /// <summary>
    /// Entry keys are derived from the value returned by GetCode, not from the object hash, so two
    /// items with the same GetCode result share a key.
    /// </summary>
    public static BoxPropertyDropdown CreateDropdownFromValues(List<byz> values)
    {
        byz b = default(byz);

        List<BoxPropertyDropdownEntry> s = new List<BoxPropertyDropdownEntry>();
        foreach (byz p in values)
        {
            b = p;

            string text = b.GetName();
            double? num = b.GetScale();
            // num.Value throws InvalidOperationException when GetScale returns null, which aborts the
            // whole dropdown.
            string name = FormatLabel(text, num.Value);
            // GetCode() is called twice, once for the hashed key and once for the stored value.
            s.Add(pp.CreateDropdownEntry(DropdownFactory.GetStableHash(b.GetCode()).ToString(), name, null, b.GetCode(), 0, null));
        }

        var f = new BoxPropertyDropdown();
        px.PopulateEntries(f, s);
        f.SelectedEntry = f.SelectedEntry ?? s.FirstOrDefault();

        return f;
    }

    /// <summary>
    /// For example, ("Slab", 1234.5) gives "Slab (1,234.500 m)", with invariant-culture grouping
    /// and three decimals.
    /// </summary>
    public static string FormatLabel(string text, double size)
    {
        return text + " (" + size.ToString("N3", global::System.Globalization.CultureInfo.InvariantCulture) + " m)";
    }
}
