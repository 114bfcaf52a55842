/*
 * Matches a manifest's drawing and model metadata by ID and builds a FilterState from the groups,
 * the status flag and the converted files. A null manifest yields null.
 */
using System.Collections.Generic;
using System.Linq;

internal static class MetadataExtensions
{
    internal static FilterState ToDrawingBundle(this ProjectManifest session)
    {
		if (session == null)
		{
			return null;
		}

		// These are drawing entries whose ID appears in no model entry; every such nested scan
		// costs time proportional to the product of the two list sizes.
		var modelMetadataToRemove = session.DrawingMetadata.Where(drawingMetaData => session.ModelMetadata.All(modelMetaData => modelMetaData.ID != drawingMetaData.ID))
			.ToList();
		var drawingMetadataToRemove = session.ModelMetadata.Where(modelMetaData => session.DrawingMetadata.All(drawingMetaData => drawingMetaData.ID != modelMetaData.ID))
			.ToList();
		// These are drawing entries that share an ID with some model entry.
		var modelMetadataToDisable = session.DrawingMetadata.Where(drawingMetaData => session.ModelMetadata.Any(modelMetaData => modelMetaData.ID == drawingMetaData.ID))
			.ToList();

		// The groups are joined in this order, using the flag pairs (true,false), (false,true) and
		// (true,true).
		var clientInfoMetadata = new List<IFileNode>().Concat(modelMetadataToRemove.ConvertAll<IFileNode>(metaData => ItemBuilder.ToDescriptor(metaData, true, false))).Concat(drawingMetadataToRemove.ConvertAll<IFileNode>(metaData => ItemBuilder.ToDescriptor(metaData, false, true))).Concat(modelMetadataToDisable.ConvertAll<IFileNode>(metaData => ItemBuilder.ToDescriptor(metaData, true, true))).ToList();

		var result = new FilterState();
		result.SetEnabled(session.StatusRequired);
		result.SetBoms(clientInfoMetadata);
		// When Files is null, null is passed on.
		result.SetZhs(session.Files?.ConvertAll<BoxPropertyValue>(ModelMapping.ToModelEntity));
		return result;
	}
}
