/*
 * Disposable scope whose first Dispose calls Dialogs' EndScope(true, false); the disposed flag
 * turns later calls into no-ops.
 */
using System;

internal sealed class ResourceScope : IDisposable
{
	private bool disposed;

	protected void ReleaseResources(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				Dialogs.GetInstance().EndScope(true, false);
			}
			disposed = true;
		}
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
