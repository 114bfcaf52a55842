/*
 * Turns an API bounding-volume model into a CheckpointInfo, using its model id as the version and
 * its bounding volume as the hash.
 */
using ViewModels = BimApiClient;
internal static class BoundingVolumeMapping
{
	public static CheckpointInfo ToBoundingVolumeModel(this ViewModels.BoundingVolumeForModel model)
	{
		// A null model gives a null result, not an empty checkpoint.
		bool hasBoundingVolumeForModel = model != null;
		CheckpointInfo result;
		if (hasBoundingVolumeForModel)
		{
			CheckpointInfo checkpoint = new CheckpointInfo();
			checkpoint.SetVersion(model.BuildingModelId);
			string boundingVolume = null;
			hasBoundingVolumeForModel = (model != null);
			if (hasBoundingVolumeForModel)
			{
				boundingVolume = model.BoundingVolume;
			}

			checkpoint.SetHash(boundingVolume);
			result = checkpoint;
		}
		else
		{
			result = null;
		}

		return result;
	}
}
