/*
 * Converts an ItemBundle into export data when the object is built. Every bundle item becomes an
 * ExportRange, and the bundle's source setup becomes a root StyleState. Both results are computed
 * once and then only read.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ModelMapper
{
    private readonly StyleState root;
    private readonly List<ExportRange> items;

    public ModelMapper(ItemBundle bundle)
    {
        // ToList runs every mapping immediately, inside the constructor. Passing Map as a method
        // group needs DrawingUploadSession to be reference-convertible to ItemRecord.
        items = ((IEnumerable<DrawingUploadSession>)bundle.GetItems()).Select<DrawingUploadSession, ExportRange>(Map).ToList();
        root = MapRoot(bundle.GetSource());
    }

    public StyleState Root
    {
        get { return root; }
    }

    public List<ExportRange> Items
    {
        get { return items; }
    }

    private static StyleState MapRoot(DocumentSetup setup)
    {
        // A missing setup gives a null Root rather than an error.
        if (setup == null)
        {
            return null;
        }

        StyleState state = new StyleState();
        state.Target = Map(setup);
        state.SetIsSelected(false);
        state.SetIsHidden(false);
        state.SetIsEnabled(false);
        return state;
    }

    private static ExportRange Map(ItemRecord record)
    {
        ExportRange range = new ExportRange();
        range.FirstIndex = record.vap.uri;
        range.LastIndex = record.vap.urj;
        // A missing from id or to id becomes 0 here rather than staying null.
        range.StepSize = record.vas.GetFromId().GetValueOrDefault();
        range.Offset = record.vas.GetToId().GetValueOrDefault();
        range.Label = record.vas.GetLabel();
        range.SetItems(record.vas.GetParts());
        return range;
    }
}
