/*
 * Attaches a list of entries to a dropdown and, when a key is already selected, sets the
 * dropdown's displayed value from the entry with that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

internal static class BoxDropdownExtensions {
  public static void PopulateEntries(this BoxPropertyDropdown dropdown, List<BoxPropertyDropdownEntry> entries) {
    dropdown.Entries = entries;
    if (!string.IsNullOrEmpty(dropdown.SelectedKey)) {
      // SingleOrDefault also throws if two entries share the selected key.
      BoxPropertyDropdownEntry selected = entries.SingleOrDefault(entry => entry.Key == dropdown.SelectedKey);
      if (selected == null) {
        throw new ArgumentOutOfRangeException(ResourceStringLoader.LookupString(1372585737), ResourceStringLoader.LookupString(1372585718));
      }
      dropdown.Value = selected.DisplayValue;
    }
  }
}
