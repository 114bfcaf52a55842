/*
 * Exposes session and project values from FeatureFlags and forwards progress reports to
 * ProgressChanged when a handler is set.
 */
using System;

internal sealed partial class WebProgressService : IProgressTracker
{
	public Action<double> ProgressChanged;

	public string GetProductName()
	{
		return FeatureFlags.GetSessionToken();
	}

	public EntityId? GetSelectedProfile()
	{
		return FeatureFlags.GetProjectId();
	}

	public void RaiseProgress(double progress)
	{
		// Copying the delegate first keeps the null check and the call on the same instance.
		Action<double> progressChanged = this.ProgressChanged;
		if (progressChanged != null)
		{
			double obj = progress;
			progressChanged(obj);
		}
	}
}
