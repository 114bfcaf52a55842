using System;

/// <summary>
/// Progress tracker that takes the task name and id from FeatureFlags and passes each progress
/// value to ProgressChanged when a handler is set.
/// </summary>
internal sealed class ProgressReporter : IProgressTracker
{
	public Action<double> ProgressChanged;

	public string GetTaskName()
	{
		return FeatureFlags.GetTaskName();
	}

	public EntityId? GetTaskId()
	{
		return FeatureFlags.GetTaskId();
	}

	public void SetProgress(double progress)
	{
		ProgressChanged?.Invoke(progress);
	}
}
