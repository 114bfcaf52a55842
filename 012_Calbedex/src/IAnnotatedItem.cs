/*
 * Identified item with a note, an optional date and one string key-value pair.
 */
using System;
using Calbedex.Plugins.Core.Client.Shared.Models;

public interface IAnnotatedItem : IIdentified
{
    string GetNote();
    DateTime? GetDate();
    KeyValueStringString GetKeyValue();
}
