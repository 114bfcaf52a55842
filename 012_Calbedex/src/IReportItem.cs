/*
 * Identified report item with a title, child content kinds, field kind, editability and string
 * attributes.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

public interface IReportItem : IIdentified
{
    string GetTitle();
    List<ContentKind> GetChildren();
    FieldKind GetFieldKind();
    bool IsEditable();
    List<KeyValueStringString> GetAttributes();
}
