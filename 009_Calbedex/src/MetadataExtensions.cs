/*
 * Turns an upload submission into an item holder by splitting its metadata by Id into
 * drawing-only, model-only and shared entries, then mapping each entry to a descriptor flagged for
 * drawing, model or both.
 */
using System.Collections.Generic;
using System.Linq;

internal static class MetadataExtensions
{
    internal static ItemCollectionHolder BuildDocument(this UploadSubmission submission)
    {
        if (submission == null) return null;
        // Entries are matched by Id only, and an Id found in both lists is taken from the drawing
        // side.
        var drawingMetadata = submission.DrawingMetadata.Where(m => submission.ModelMetadata.All(mm => m.Id != mm.Id)).ToList();
        var modelMetadata = submission.ModelMetadata.Where(m => submission.DrawingMetadata.All(dm => m.Id != dm.Id)).ToList();
        var bothMetadata = submission.DrawingMetadata.Where(m => submission.ModelMetadata.Any(mm => m.Id == mm.Id)).ToList();
        // Items come out in order: drawing-only, then model-only, then shared.
        var items = new List<PropertyDefinition>().Concat(drawingMetadata.ConvertAll(x => ElementMapping.ToDescriptor(x, true, false))).Concat(modelMetadata.ConvertAll(x => ElementMapping.ToDescriptor(x, false, true))).Concat(bothMetadata.ConvertAll(x => ElementMapping.ToDescriptor(x, true, true))).ToList();
        var holder = new ItemCollectionHolder();
        holder.SetHidden(submission.StatusRequired);
        holder.SetItems(items);
        // If Files is null, the null-conditional call passes null on.
        holder.SetRelated(submission.Files?.ConvertAll<Attachment>(ModelInfoMapper.ToModelInfo));
        return holder;
    }
}
