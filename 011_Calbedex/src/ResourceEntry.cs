/*
 * Coded, labelled entry with a description, a list of items and an owner.
 */
using System.Collections.Generic;

internal sealed class ResourceEntry
{
    public string Code;
    public string Label;
    public string Description;
    public List<cap> Items;
    public gq Owner;
}
