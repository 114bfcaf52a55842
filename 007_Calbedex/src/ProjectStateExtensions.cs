/*
 * Maps a ProjectState onto a new NullableSlot, carrying the last-open timestamp and the latest
 * project id. A null state gives null, and a missing id gives a slot holding a null value.
 */
#pragma warning disable CS1591

internal static class ProjectStateExtensions
{
	internal static NullableSlot ToProjectState(this ProjectState value)
	{
		if (value == null)
		{
			return null;
		}
		var result = new NullableSlot();
		result.SetTimestamp(value.LastLogProjectOpen);
		long? latestProjectId = value.LatestProjectID;
		result.SetValue(latestProjectId.HasValue ? (EntityId)latestProjectId.GetValueOrDefault() : (EntityId?)null);
		return result;
	}
}
