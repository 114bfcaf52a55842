/*
 * Builds a snapshot of an ItemGroup2 once, in the constructor: one TraceRecord per item, plus a
 * ViewFlags for the group's owner. The ViewFlags targets the owner's own record and has visible,
 * locked and hidden all cleared. A null owner leaves Settings null while Elements is still filled.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class SpatialContext
{
  private readonly ViewFlags settings;
  private readonly List<TraceRecord> elements;

  public SpatialContext(ItemGroup2 group)
  {
    elements =
      group.GetItems()
      .Select<ExportDialog,TraceRecord>(CreateRecord)
      .ToList();

    settings = CreateFlags(group.GetOwner());
  }

  public ViewFlags Settings
  {
    get { return settings; }
  }

  public List<TraceRecord> Elements
  {
    get { return elements; }
  }

  private static ViewFlags CreateFlags(ThemedView owner)
  {
    if(owner == null)
    {
      return null;
    }

    ViewFlags flags = new ViewFlags();
    flags.Target = CreateRecord(owner);
    flags.SetVisible(false);
    flags.SetLocked(false);
    flags.SetHidden(false);

    return flags;
  }

  /// <summary>
  /// The result's start and end fill the two tick fields, the options' from-id fills ElapsedTicks
  /// and its to-id fills ThreadId; a missing id becomes its type's default value.
  /// </summary>
  private static TraceRecord CreateRecord(PluginUploadContext context)
  {
    TraceRecord record = new TraceRecord();
    record.StartTicks = context.Result.Start;
    record.EndTicks = context.Result.End;
    record.ElapsedTicks = context.Options.GetFromId().GetValueOrDefault();
    record.ThreadId = context.Options.GetToId().GetValueOrDefault();
    record.Label = context.Options.GetLabel();
    record.SetItems(context.Options.GetParts());

    return record;
  }
}
